/*
 * Exception that carries the version string judged invalid; without a message, the base class
 * supplies its default one.
 */
using System;

namespace RennoTra.VocabularyData {
	public class InvalidFileVersionException : System.SystemException {
		string m_Version;

		public InvalidFileVersionException(string version) {
			this.m_Version = version;
		}

		public InvalidFileVersionException(string version, string message) : base(message) {
			this.m_Version = version;
		}

		public string Version {
			get { return m_Version; }
		}

	}
}
