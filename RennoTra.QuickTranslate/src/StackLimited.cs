using System;
using System.Collections;

namespace RennoTra.QuickTranslate
{
	/// <summary>
	/// A stack that never grows past maxSize, because Push drops the oldest entry to make room.
	/// </summary>
	public class StackLimited : Stack
	{
		/// <summary>
		/// Max size of the stack.
		/// </summary>
		protected int maxSize;

		/// <summary>
		/// Create a new instance of the object
		/// </summary>
		/// <param name="maxSize">Maximum size for the stack.</param>
		public StackLimited(int maxSize) 
		{
			this.maxSize = maxSize;
		}

		/// <summary>
		/// Create a new instance of the object
		/// </summary>
		/// <param name="maxSize">Maximum size for the stack.</param>
		/// <param name="initialCapacity">Initial capacity of the stack.</param>
		public StackLimited(int maxSize, int initialCapacity) : base(initialCapacity)
		{
			this.maxSize = maxSize;
		}

		/// <summary>
		/// Stack's Push method overriden to discard the oldest item in the stack when the stack is full.
		/// </summary>
		/// <param name="obj">Object to be placed at the top of the stack.</param>
		public override void Push(object obj)
		{
			if(Count == maxSize)
			{
				object[] items = ToArray();
				Clear();
				// ToArray lists items top first, so the last element is the oldest. Re-pushing
				// from the second-to-last down to index 0 rebuilds the original order without it.
				// For example, with a max of 3 and items C,B,A, A is dropped and pushing D gives
				// D,C,B.
				for(int i = items.Length - 2; i >= 0; i--)
					base.Push(items[i]);
			}
			base.Push (obj);
		}
	}
}
