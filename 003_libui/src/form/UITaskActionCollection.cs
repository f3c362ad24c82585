/*
 * Typed CollectionBase list of UITaskAction. Add returns the new index, AddRange appends in array
 * order, and the indexer casts each stored item back.
 */
namespace lib.ui.form
{
	public class UITaskActionCollection : System.Collections.CollectionBase
	{
		public void Remove(UITaskAction C)
		{
			List.Remove(C);
		}

		public int Add(UITaskAction C)
		{
			return(List.Add(C));
		}
        
		public void AddRange(UITaskAction[] C)
		{
			foreach(UITaskAction C1 in C)
				List.Add(C1);
		}

		public UITaskAction this[int index]
		{
			get
			{
				return ((UITaskAction) List[index]);
			}
		}
	}
}
