/*
 * Builds an error report holding a message, a message type, the current client token and an
 * exception. Setting Exception wraps the value in a BrarerelException that copies its message and
 * stack trace. The raw exception is kept in OriginalException, which Newtonsoft.Json skips.
 */
using System.Runtime.Serialization;
using JobseekerApp.Utils;
using System;
using Newtonsoft.Json;

namespace JobseekerApp.Model
{
		public class ErrorDetails
		{
			private BrarerelException _brarerelException;


			public ErrorDetails()
			{

			}

			public string Message {
				get;
				set;
			}

			[JsonIgnore]
			public Exception OriginalException
			{
				get;
				set;
			}

			public Exception Exception {
				get{ return _brarerelException;}
				set {
					// Null becomes a new, unthrown Exception, so Exception is never null once it
					// has been set. The same substitution keeps BrarerelException's constructor
					// from receiving a null inner exception.
					var val = (value ?? new Exception());
						
					// Keeps the message and stack trace as plain properties of BrarerelException,
					// while the real exception stays in OriginalException, which is left out of
					// JSON.
					_brarerelException = new BrarerelException ((val).Message, val);
					OriginalException = val;
				}
			}

			public string Token 
			{
				get { return App.Client.Token;}
			}

			public Enums.LogMessageType MessageType
			{
				get;
				set;
			}
		}

		[DataContract]
		public class BrarerelException : Exception
		{
			public BrarerelException() : base()
			{
			}

			public BrarerelException(String message) : base(message)
			{
			}

			public BrarerelException(String message, Exception innerException) : base(message, innerException)
			{
				StackTrace = innerException.StackTrace;
			}

			public string StackTrace 
			{
				get;
				set;
			}
		}
}
