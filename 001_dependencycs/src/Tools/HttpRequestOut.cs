/*
 * Holds the observable state of one HTTP request. State, Progress and DownloadLength each raise
 * Changed on every assignment, even when the value stays the same, and Progress reads as 100 once
 * State is Finish.
 */
using System;
using System.Collections.Generic;

namespace Tools
{
	public class HttpRequestOut
	{
		private HttpRequestState _state;

		private Int32 _progress;

		private EventHandler _changed;

		private Int64 _downloadLength;

		public HttpRequestState State
		{
			get
			{
				return _state;
			}
			set
			{
				_state = value;
				OnChanged();
			}
		}

		public Int32 Progress
		{
			get
			{
				if (_state == HttpRequestState.Finish)
				{
					return 100;
				}
				return _progress;
			}
			set
			{
				_progress = value;
				OnChanged();
			}
		}

		public event EventHandler Changed
		{
			add
			{
				// New handlers are combined in front of the existing list, so the most recently
				// added handler runs first.
				this._changed = (EventHandler) Delegate.Combine(value, this._changed);
			}
			remove
			{
				this._changed = (EventHandler)Delegate.Remove(this._changed, value);
			}
		}

		private void OnChanged()
		{
			EventHandler handler = this._changed;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// 进度的最大值
		/// </summary>
		public Int32 MaxValue
		{
			get
			{
				return 100;
			}
		}

		/// <summary>
		/// 按名取值："DL" 为下载进度
		/// </summary>
		public Object this[String strKey]
		{
			get
			{
				return strKey == "DL" ? (Object)Progress : null;
			}
		}

		public Int64 DownloadLength
		{
			get
			{
				return this._downloadLength;
			}
			set
			{
				this._downloadLength = value;
				OnChanged();
			}
		}
	}
}
