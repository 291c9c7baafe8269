using System.Threading;

namespace Pathfinding.Util {

	/** A simple lock free stack supporting multiple producers and multiple consumers.
	 *
	 * Normally you would have to use locks to achieve this but this class uses the #Interlocked class
	 * for atomic operations, which is faster and doesn't make #Thread sleep.
	 */
	public class LockFreeStack {
		/** The first item in the stack. The item will in turn point to it's next item
		 * and so on until the last item which will have a #next field of null.
		 * \warning This field should never be updated manually */
		public Path head;

		/** Push an item onto the stack.
		 * This operation is atomic and blocking
		 */
		public void Push (Path p) {
			// CompareExchange only swaps when head still equals p.next. If another thread changed
			// head in between, p.next is read again and the swap is retried.
			while (true) {
				// Put the current head as the next item in the list
				p.next = head;

				//Try to set the head pointer to our new item
				//If the head pointer wasn't changed, it will be set to the item 'p'
				if (Interlocked.CompareExchange (ref head, p, p.next) == p.next) {
					break;
				}
			}
		}

		/** Pop all items off the stack.
		 * Returns the topmost item on the stack or null if the stack is empty.
		 *
		 * The items are returned with one in the #Path.next in a linked list.
		 *
		 * \code
		 * var item = stack.PopAll ();
		 * while (item != null)	{
		 *	//Use item
		 *	item = item.next;
		 * }
		 * \endcode
		 *
		 * This operation is atomic and blocking
		 */
		public Path PopAll () {
			// Detaches the whole chain and sets head to null in one atomic step, so a concurrent
			// Push lands either in this chain or in the next one.
			return Interlocked.Exchange (ref head, null);
		}
	}
}
