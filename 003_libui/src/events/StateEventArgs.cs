using System;

namespace lib.events
{
	public delegate void StateEventHandler(object sender, StateEventArgs e);

	/// <summary>
	/// An event about one object, such as the new row UIDetailInputView is about to add.
	/// </summary>
	public class StateEventArgs : EventArgs
	{
		public object state;

		public StateEventArgs(object a_state)
		{
			state=a_state;
		}
	}
}
