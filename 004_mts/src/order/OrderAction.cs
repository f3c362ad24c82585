using System;

namespace mts.order
{
	/// <summary>
	/// The server's order flow: it adds, updates and cancels orders and finds them by number.
	/// </summary>
	public interface IOrderFlowManager
	{
		void performOrderAction(OrderAction a_action);
		DSOrders performOrderActionAndReturnOrder(OrderAction a_action);
		DSOrders getOrderByNo(string a_order_no);
	}

	public enum OrderActionCode
	{
		Add,
		Update,
		Cancel
	}

	/// <summary>
	/// What to do to the orders of actionOrder.
	/// </summary>
	[Serializable]
	public class OrderAction
	{
		public OrderActionCode actionCode;
		public DSOrders actionOrder;

		public OrderAction()
		{
		}
	}

	/// <summary>
	/// The values of an order's order_status.
	/// </summary>
	public class OrderStatus
	{
		public const string New="N";
	}
}
