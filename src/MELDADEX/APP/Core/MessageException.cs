/*
 * Defines a serializable application exception that carries an integer result code and up to two
 * string parameters alongside its message. Several subclasses differ from it only in the fault
 * name that FaultType reports. Each constructor overload sets a subset of the fields and leaves
 * the rest at 0 or null. The serialization constructor and GetObjectData restore and store the
 * fields under the keys "recode", "param" and "param2". The subclasses add no state, so they pass
 * every argument, serialization data included, straight to the base.
 */
using System;
using System.Runtime.Serialization;

namespace MELDADEX.APP.Core
{
    [Serializable]
    public class MessageException : ApplicationException
    {
        /// <summary>
        /// Code exposed as Result; it stays 0 when a constructor without an int argument is used.
        /// </summary>
        private int recode;
        /// <summary>
        /// Optional values exposed as Param and Param2; each is null when its constructor argument
        /// isn't given.
        /// </summary>
        private string param;
        private string param2;

        public MessageException(string message)
            : base(message)
        {
        }

        public MessageException(string message, int val)
            : base(message)
        {
            this.recode = val;
        }

        public MessageException(string message, string param)
            : base(message)
        {
            this.param = param;
        }

        public MessageException(string message, string param, string param2)
            : base(message)
        {
            this.param = param;
            this.param2 = param2;
        }

        public MessageException(string message, int val, string param)
            : base(message)
        {
            this.recode = val;
            this.param = param;
        }

        public MessageException(string message, int val, string param, string param2)
            : base(message)
        {
            this.recode = val;
            this.param = param;
            this.param2 = param2;
        }

        /// <summary>
        /// Reads back the three values GetObjectData wrote; the key names in both places must
        /// match, since a missing key makes deserialization throw a SerializationException.
        /// </summary>
        public MessageException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            this.recode = info.GetInt32("recode");
            this.param = info.GetString("param");
            this.param2 = info.GetString("param2");
        }

        public int Result
        {
            get
            {
                return this.recode;
            }
        }

        public string Param
        {
            get
            {
                return this.param;
            }
        }

        public string Param2
        {
            get
            {
                return this.param2;
            }
        }

        /// <summary>
        /// Null in the base class; each subclass in this file overrides it with its own fixed name,
        /// so a null here marks a plain MessageException.
        /// </summary>
        public virtual string FaultType
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Adds the three custom fields alongside the base exception data so the serialization
        /// constructor can rebuild the full instance.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("recode", this.recode, typeof(int));
            info.AddValue("param", this.param, typeof(string));
            info.AddValue("param2", this.param2, typeof(string));
            base.GetObjectData(info, context);
        }
    }

    [Serializable]
    public class CancelException : MessageException
    {
        /// <summary>
        /// Required for deserialization; all state is restored by the base constructor.
        /// </summary>
        public CancelException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Passes a null message to the base, leaving the code at 0 and both parameters null.
        /// </summary>
        public CancelException() : base(null)
        {
        }

        public CancelException(string message)
            : base(message)
        {
        }

        public CancelException(string message, int val)
            : base(message, val)
        {
        }

        public CancelException(string message, int val, string param, string param2)
            : base(message, val, param, param2)
        {
        }

        /// <summary>
        /// Fixed name that sets this subclass apart from the base, whose FaultType is null.
        /// </summary>
        public override string FaultType
        {
            get
            {
                return "CancelFault";
            }
        }
    }

    [Serializable]
    public class PermissionException : MessageException
    {
        public PermissionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public PermissionException(string message)
            : base(message)
        {
        }

        public PermissionException(string message, int val, string param, string param2)
            : base(message, val, param, param2)
        {
        }

        /// <summary>
        /// Fixed name that sets permission failures apart from the other MessageException kinds.
        /// </summary>
        public override string FaultType
        {
            get
            {
                return "PermissionFault";
            }
        }
    }

    [Serializable]
    public class LoginFailedException : MessageException
    {
        public LoginFailedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public LoginFailedException(string message)
            : base(message)
        {
        }

        public LoginFailedException(string message, int val, string param, string param2)
            : base(message, val, param, param2)
        {
        }

        /// <summary>
        /// Fixed name that sets failed logins apart from the other MessageException kinds.
        /// </summary>
        public override string FaultType
        {
            get
            {
                return "LoginFailedFault";
            }
        }
    }

    [Serializable]
    public class DatabaseException : MessageException
    {
        public DatabaseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public DatabaseException(string message)
            : base(message)
        {
        }

        public DatabaseException(string message, int val, string param, string param2)
            : base(message, val, param, param2)
        {
        }

        /// <summary>
        /// Fixed name that sets database failures apart from the other MessageException kinds.
        /// </summary>
        public override string FaultType
        {
            get
            {
                return "DatabaseFault";
            }
        }
    }

    /// <summary>
    /// Unlike the other subclasses, ValidationException mirrors every MessageException constructor
    /// overload, so any mix of code and parameters can be supplied.
    /// </summary>
    [Serializable]
    public class ValidationException : MessageException
    {
        public ValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public ValidationException(string message)
            : base(message)
        {
        }

        public ValidationException(string message, int val)
            : base(message, val)
        {
        }

        public ValidationException(string message, string param)
            : base(message, param)
        {
        }

        public ValidationException(string message, string param, string param2) : base(message, param, param2)
        {
        }

        public ValidationException(string message, int val, string param)
            : base(message, val, param)
        {
        }

        public ValidationException(string message, int val, string param, string param2)
            : base(message, val, param, param2)
        {
        }

        public override string FaultType
        {
            get
            {
                // Fixed name that sets validation failures apart from the other MessageException
                // kinds.
                return "ValidationFault";
            }
        }
    }
}
