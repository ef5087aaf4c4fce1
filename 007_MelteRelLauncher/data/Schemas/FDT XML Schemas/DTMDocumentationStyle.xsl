<?xml version="1.0" encoding="utf-8"?>
<!-- DTM documentation as HTML (025 PrintManagementService): the tool line from SoMoveInfo/FdtInfo,
     a table of the TopologyInfo rows (descriptor, value), then each ParameterTable as a table: its
     column headers' labels, then per parameter the values of its cells (code, name, value, default). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/">
    <html><body>
      <xsl:for-each select="//SoMoveInfo/FdtInfo">
        <h3><xsl:value-of select="concat(@Title, ' ', @Version, ' - ', @Date)" /></h3>
      </xsl:for-each>
      <table border="1">
        <xsl:for-each select="//TopologyInfo">
          <tr><td><xsl:value-of select="@descriptor" /></td><td><xsl:value-of select="@value" /></td></tr>
        </xsl:for-each>
      </table>
      <xsl:for-each select="//ParameterTable">
        <h4><xsl:value-of select="@label" /></h4>
        <table border="1">
          <tr>
            <xsl:for-each select="TableHeader/*"><th><xsl:value-of select="@label" /></th></xsl:for-each>
          </tr>
          <xsl:for-each select="Parameter">
            <tr><xsl:for-each select="*[@colId]"><td><xsl:value-of select="@value" /></td></xsl:for-each></tr>
          </xsl:for-each>
        </table>
      </xsl:for-each>
    </body></html>
  </xsl:template>
</xsl:stylesheet>
