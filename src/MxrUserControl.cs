/*
 * Base user control whose subclasses call OnControlLeave to raise ControlLeave with a Forward
 * flag. ControlDispose simply disposes the control and can be overridden.
 */
using System;
using System.Windows.Forms;

namespace Obtaza.MxRules.Win.Controls
{
	public class MxrUserControl : System.Windows.Forms.UserControl
	{
		public delegate void MxrControlLeaveEventHandler(object sender, MxrControlLeaveEventArgs e);
		public event MxrControlLeaveEventHandler ControlLeave = null;

		public class MxrControlLeaveEventArgs : EventArgs
		{
			private bool m_bForward = false;

			public MxrControlLeaveEventArgs(bool forward)
			{
				m_bForward = forward;
			}

			public bool Forward
			{
				get { return m_bForward; }
			}
		}

		protected virtual void OnControlLeave(MxrControlLeaveEventArgs e)
		{
			if (ControlLeave != null)
				ControlLeave(this, e);
		}

		public virtual void ControlDispose()
		{
			Dispose();
		}
	}
}
