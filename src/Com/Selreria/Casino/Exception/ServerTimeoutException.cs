/*
 * Declares a separate exception type that adds no data beyond System.Exception and offers its
 * three usual constructors.
 */
using System;

namespace Com.Selreria.Casino.Exception {

	/// <summary>
	/// System.Exception is written in full because, inside this namespace, the bare name Exception
	/// would resolve to the namespace segment instead.
	/// </summary>
	public class ServerTimeoutException : System.Exception {

		public ServerTimeoutException() {
		}

		public ServerTimeoutException(string message) : base(message) {
		}

		public ServerTimeoutException(string message, System.Exception innerException) : base(message, innerException) {
		}

	}

}
