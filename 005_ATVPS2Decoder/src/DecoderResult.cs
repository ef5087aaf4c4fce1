/*
 * Collects a child process's standard output and standard error lines into two separate buffers,
 * using handlers meant for the Process data-received events.
 */
using System.Diagnostics;
using System.Text;

namespace ATVPS2Decoder
{
    public class DecoderResult
    {
        public StringBuilder CanDecodeOutPutResult;
        public StringBuilder CanDecodeErrorResult;

        public DecoderResult()
        {
            this.CanDecodeOutPutResult = new StringBuilder();
            this.CanDecodeErrorResult = new StringBuilder();
        }

        public void DecoderOutPut_DataReceived(object sender, DataReceivedEventArgs e)
        {
            // Null data marks the end of the stream and empty lines carry nothing, so both are
            // skipped; each line kept is appended with a newline.
            if (!string.IsNullOrEmpty(e.Data))
            {
                this.CanDecodeOutPutResult.AppendLine(e.Data);
            }
        }

        public void DecoderError_DataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                this.CanDecodeErrorResult.AppendLine(e.Data);
            }
        }
    }
}
