using System;
using MelteRel.ApplicationBase.Interface.Properties;

namespace MelteRel.ApplicationBase.Interface.Exceptions
{
    /// <summary>
    /// Exception class to encapsulate exceptions related to Project operations.
    /// </summary>
    public class ProjectException : Exception
    {
        /// <summary>
        /// Constructor for Project Exception
        /// </summary>
        public ProjectException() :
            base(Resources.Exception_ProjectError)
        {
            // empty
        }

        /// <summary>
        /// Constructor for Project Excepetion
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ProjectException(string message) : base(message)
        {
            // empty
        }

        /// <summary>
        /// Constructor for Project Exception
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the
        /// current exception. If the innerException parameter is not a null
        /// reference, the current exception is raised in a catch block that
        /// handles the inner exception. </param>
        public ProjectException(string message, Exception innerException)
            : base(message, innerException)
        {
            // empty
        }
    }

    [global::System.Serializable]
    public class ContextAlreadyExistsException : Exception
    {
        public ContextAlreadyExistsException()
        {
        }

        public ContextAlreadyExistsException(string message) : base(message)
        {
        }
    }

    [global::System.Serializable]
    public class ContextNotRegisteredException : Exception
    {
        public ContextNotRegisteredException()
        {
        }

        public ContextNotRegisteredException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Exception thrown when the project manager encounters a project with
    /// invalid format.
    /// </summary>
    public class ProjectFileFormatException : Exception
    {
        /// <summary>
        /// Constructor for Project File Format Excepetion
        /// </summary>
        public ProjectFileFormatException() :
            base(Resources.Exception_ProjectError)
        {
            // empty
        }

        /// <summary>
        /// Constructor for Project File Format Excepetion
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ProjectFileFormatException(string message)
            : base(message)
        {
            // empty
        }

        /// <summary>
        /// Constructor for Project File Format Excepetion
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the
        /// current exception. If the innerException parameter is not a null
        /// reference, the current exception is raised in a catch block that
        /// handles the inner exception. </param>
        public ProjectFileFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
            // empty
        }
    }

    /// <summary>
    /// Derives from Exception, not ProjectException, so catch (ProjectException) does not catch it.
    /// </summary>
    public class ProjectFileInUseException : Exception
    {
        /// <summary>
        /// Constructor for Project File In Use Exception
        /// </summary>
        public ProjectFileInUseException() :
            base(Resources.Exception_ProjectError)
        {
            // empty
        }

        /// <summary>
        /// Constructor for Project File In Use Exception
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ProjectFileInUseException(string message)
            : base(message)
        {
            // empty
        }

        /// <summary>
        /// Constructor for Project File In Use Exception
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the
        /// current exception. If the innerException parameter is not a null
        /// reference, the current exception is raised in a catch block that
        /// handles the inner exception. </param>
        public ProjectFileInUseException(string message, Exception innerException)
            : base(message, innerException)
        {
            // empty
        }
    }

    /// <summary>
    /// Exception thrown when a project is missing.
    /// </summary>
    public class ProjectMissingException : ProjectException
    {
        /// <summary>
        /// Constructor for Project Missing Excepetion
        /// </summary>
        public ProjectMissingException()
            : base(Resources.Exception_ProjectMissing)
        {
            // empty
        }

        /// <summary>
        /// Constructor for Project Missing Excepetion
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ProjectMissingException(string message)
            : base(message)
        {
            // empty
        }

        /// <summary>
        /// Constructor for Project Missing Excepetion
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the
        /// current exception. If the innerException parameter is not a null
        /// reference, the current exception is raised in a catch block that
        /// handles the inner exception. </param>
        public ProjectMissingException(string message, Exception innerException)
            : base(message, innerException)
        {
            // empty
        }
    }

    /// <summary>
    /// Exception to encapsulate errors that occur with properties management.
    /// </summary>
    public class PropertyNotFoundException : Exception
    {
        /// <summary>
        /// Constructor of a PropertyNotFoundException
        /// </summary>
        public PropertyNotFoundException() : base()
        {
            // empty
        }

        /// <summary>
        /// Constructor of a PropertyNotFoundException
        /// </summary>
        public PropertyNotFoundException(string message) : base(message)
        {
            // empty
        }
    }
}
