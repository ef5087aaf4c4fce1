namespace MelteRel.Application.Services
{
    /// <summary>
    /// Error result class.
    /// </summary>
    public class ErrorResult
    {        
        /// <summary>
        /// Initializes a new instance of the ErrorResult class.
        /// </summary>
        public ErrorResult()
        {
        }

        /// <summary>
        /// Gets or sets Caption.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets Message.
        /// </summary>
        public string Message { get; set; }
    }
}
