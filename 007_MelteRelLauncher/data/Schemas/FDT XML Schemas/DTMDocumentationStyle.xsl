<?xml version="1.0" encoding="utf-8"?>
<!-- DTM documentation as HTML (025 PrintManagementService): the tool line from SoMoveInfo/FdtInfo,
     then one table row per element that carries attributes. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/">
    <html><body>
      <xsl:for-each select="//SoMoveInfo/FdtInfo">
        <h3><xsl:value-of select="concat(@Title, ' ', @Version, ' - ', @Date)" /></h3>
      </xsl:for-each>
      <table border="1">
        <xsl:for-each select="//*[@* and not(ancestor-or-self::SoMoveInfo)]">
          <tr>
            <td><xsl:value-of select="local-name()" /></td>
            <td><xsl:for-each select="@*"><xsl:value-of select="concat(local-name(), '=', ., ' ')" /></xsl:for-each></td>
          </tr>
        </xsl:for-each>
      </table>
    </body></html>
  </xsl:template>
</xsl:stylesheet>
