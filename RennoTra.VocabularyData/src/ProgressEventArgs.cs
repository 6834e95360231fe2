/*
 * Read-only event data for progress updates; all three values are fixed at construction. Value is
 * stored as given, with no check that it lies between zero and Maximum.
 */
using System;

namespace RennoTra.VocabularyData {
	/// <summary>
	/// 進行状況更新イベント用のイベントクラスです。
	/// </summary>
	public class ProgressEventArgs : EventArgs {
		string m_Title;
		int m_Maximum;
		int m_Value;

		/// <summary>イベントクラスの初期化を行います。</summary>
		/// <param name="Title">プログレスバーの上に表示するタイトル文字列</param>
		/// <param name="Maximum">プログレスバーの最大値</param>
		/// <param name="Value">プログレスバーの現在値</param>
		public ProgressEventArgs(string Title, int Maximum, int Value) {
			m_Title = Title;
			m_Maximum = Maximum;
			m_Value = Value;
		}

		/// <summary>タイトル</summary>
		public string Title {
			get { return m_Title; }
		}

		/// <summary>最大値</summary>
		public int Maximum {
			get { return m_Maximum; }
		}

		/// <summary>現在値</summary>
		public int Value {
			get { return m_Value; }
		}
	}
}
