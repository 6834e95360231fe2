using System;
using System.Collections;

namespace RennoTra.QuickTranslate
{
	/// <summary>
	/// Back and Go.
	/// </summary>
	public class BackMan
	{
		//
		// members
		//

		// client interface
		protected IBackManClient client=null;

		// while navigate
		protected bool whileNavigate=false;

		// current state
		protected object stateCurrent=null;

		// backward stack
		protected StackLimited stackBackward;

		// forward stack
		protected Stack stackForward;

		// history state
		protected HistoryState history;


		//
		// construction
		//

		/// <summary>
		/// Construct a default object.
		/// </summary>
		/// <param name="client">Your client implementation.</param>
		/// <param name="maxStackSize">The max size for backward stack</param>
		public BackMan(IBackManClient client,int maxStackSize)
		{
			// SetSize must run first because HistoryState's constructor calls Reset, which reads
			// stateCurrent; at this point stateCurrent is still null.
			SetSize(maxStackSize);
			this.client=client;
			history=new HistoryState(this);
		}

		/// <summary>
		/// Construct a default object.
		/// </summary>
		/// <param name="client">Your client implementation.</param>
		/// <param name="maxStackSize">The max size for backward stack</param>
		/// <param name="initialCapacity">The initial capacity for stacks.</param>
		public BackMan(IBackManClient client,int maxStackSize,int initialCapacity)
		{
			SetSize(maxStackSize,initialCapacity);
			this.client=client;			
			history=new HistoryState(this);
		}

		/// <summary>
		/// Set the max size for backward stack
		/// </summary>
		public void SetSize(int maxSize)
		{
			// Replacing both stacks discards all history. stateCurrent is kept.
			stackBackward=new StackLimited(maxSize);
			stackForward=new Stack();
		}

		/// <summary>
		/// Set the max size for backward stack
		/// </summary>
		public void SetSize(int maxSize,int initialCapacity)
		{
			stackBackward=new StackLimited(maxSize,initialCapacity);
			stackForward=new Stack(initialCapacity);
		}

		/// <summary>
		/// History state
		/// </summary>
		public HistoryState History
		{
			get {return history;}
		}


		//
		// function
		//

		/// <summary>
		/// back action
		/// </summary>
		public void Backward()
		{
			if(stackBackward.Count==0)
				return;

			// The current state moves onto the forward stack before the previous state is popped,
			// so Forward can return to it.
			stackForward.Push(stateCurrent);
			stateCurrent=stackBackward.Pop();
			// Set before assigning client.State so that the next SetState or OnIdle call skips
			// recording the state the client was just given.
			whileNavigate=true;
			client.State=stateCurrent;
		}

		/// <summary>
		/// return if the back action can be called.
		/// </summary>
		public bool CanBackward()
		{
			return stackBackward.Count>0;
		}

		/// <summary>
		/// forward action
		/// </summary>
		public void Forward()
		{
			if(stackForward.Count==0)
				return;

			stackBackward.Push(stateCurrent);
			stateCurrent=stackForward.Pop();
			whileNavigate=true;
			client.State=stateCurrent;
		}

		/// <summary>
		/// return if the forward action can be called.
		/// </summary>
		public bool CanForward()
		{
			return stackForward.Count>0;
		}

		/// <summary>
		/// Only the stacks and current state are cleared. whileNavigate and the HistoryState
		/// position keep their values.
		/// </summary>
		public void Reset()
		{
			stackBackward.Clear();
			stackForward.Clear();
			stateCurrent=null;
		}

		public void SetState()
		{
			// One call is skipped after Backward or Forward, consuming the flag set there.
			if(whileNavigate)
			{
				whileNavigate=false;
				return;
			}

			// The first call only records a baseline and pushes nothing, so the first state never
			// becomes a back entry of itself.
			if(stateCurrent==null)
			{
				stateCurrent=client.State;
				return;
			}

			object state=client.State;

			// Only a state the client reports as different is recorded. Equal states leave both
			// stacks untouched.
			if(!client.IsEqual(state,stateCurrent))
			{
				stackBackward.Push(stateCurrent);
				stateCurrent=state;
				// A new state discards the forward branch. For example, with A, B, C, going back
				// to B and then reaching D drops C.
				stackForward.Clear();
			}
		}

		/// <summary>
		/// Same logic as SetState, for use as an idle handler.
		/// </summary>
		protected void OnIdle(object sender,EventArgs e)
		{
			if(whileNavigate)
			{
				whileNavigate=false;
				return;
			}

			if(stateCurrent==null)
			{
				stateCurrent=client.State;
				return;
			}

			object state=client.State;

			if(!client.IsEqual(state,stateCurrent))
			{
				stackBackward.Push(stateCurrent);
				stateCurrent=state;
				stackForward.Clear();
			}
		}

		//
		// class HistoryState
		//
		public class HistoryState
		{		
			// parent
			protected BackMan m_bm=null;
		
			// current state
			protected object m_state=null;

			// position. -1 means no element is set.
			protected int m_position=-1;

			/// <summary>
			/// The position starts at -1, meaning "at the current state, outside the stacks".
			/// </summary>
			public HistoryState(BackMan container)
			{
				m_bm=container;
				Reset();
			}

			public void Reset()
			{
				m_position=-1;
				m_state=m_bm.stateCurrent;
			}

			/// <summary>
			/// Go to a specified state.
			/// </summary>
			/// <param name="index"></param>
			public bool Go(int index)
			{
				int position=0;

				if(Length==0)
					return false;

				// Go(0) from the current state is a no-op that still succeeds.
				if(m_position<0 && index==0)
					return true;

				if(m_position<0 && index<0)			// Go(-x)
				{
					// From the current state, Go(-1) with 3 back entries gives position 2, the
					// last backward index.
					position=m_bm.stackBackward.Count+index;
				}
				else if(m_position<0 && index>0)	// Go(x)
				{
					// From the current state, Go(1) with 3 back entries gives position 3, the
					// first forward index.
					position=m_bm.stackBackward.Count+index-1;
				}
				else
				{
					position=m_position+index;
				}

				// Out-of-range targets return false and leave the position and State unchanged.
				if(position>=0 && position<Length)
				{
					m_position=position;
					// ready from backward
					if(m_position<m_bm.stackBackward.Count)
					{
						// Positions below the backward count index the backward stack. The rest
						// are offset into the forward stack.
						m_state=m_bm.stackBackward.ToArray()[m_position];
					}
					// reday from forward
					else
					{
						m_state=m_bm.stackForward.ToArray()[m_position-m_bm.stackBackward.Count];
					}

					return true;
				}

				return false;
			}

			public bool Back()
			{
				return Go(-1);
			}

			public bool Forward()
			{
				return Go(1);
			}

			public object State
			{
				get {return m_state;}
			}

			/// <summary>
			/// This counts only stacked entries; the current state is not included.
			/// </summary>
			public int Length
			{
				get
				{
					return m_bm.stackBackward.Count+m_bm.stackForward.Count;
				}
			}

		}	// end class HistoryState
	}	// end class BackMan
}
