/*
 * Holds orders as a typed DataSet: the constructor builds one table named orders with seven fixed
 * columns, and ordersDataTable makes each of its rows an ordersRow, so callers read and write
 * columns through typed properties rather than by name. Being serializable, a DSOrders is what an
 * OrderAction carries and what IOrderFlowManager hands back.
 */
using System;
using System.Data;

namespace mts.order
{
	/// <summary>
	/// Orders as a typed DataSet: the table orders and its rows.
	/// </summary>
	[Serializable]
	public class DSOrders : DataSet
	{
		private ordersDataTable tableOrders;

		public DSOrders()
		{
			DataSetName="DSOrders";
			tableOrders=new ordersDataTable();
			Tables.Add(tableOrders);
		}

		public ordersDataTable orders
		{
			get { return tableOrders; }
		}

		public class ordersDataTable : DataTable
		{
			public ordersDataTable() : base("orders")
			{
				Columns.Add("order_id", typeof(string));
				Columns.Add("bs_flag", typeof(string));
				Columns.Add("price", typeof(decimal));
				Columns.Add("qty", typeof(decimal));
				Columns.Add("client_acc_id", typeof(string));
				Columns.Add("product_id", typeof(string));
				Columns.Add("order_status", typeof(string));
			}

			public ordersRow this[int a_index]
			{
				get { return (ordersRow)Rows[a_index]; }
			}

			public ordersRow NewordersRow()
			{
				return (ordersRow)NewRow();
			}

			public void AddordersRow(ordersRow a_row)
			{
				Rows.Add(a_row);
			}

			/// <summary>
			/// GetRowType and NewRowFromBuilder together make the table build every row as an
			/// ordersRow, so the casts in the indexer and in NewordersRow hold; a row from
			/// NewordersRow stays detached until AddordersRow adds it.
			/// </summary>
			protected override Type GetRowType()
			{
				return typeof(ordersRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder a_builder)
			{
				return new ordersRow(a_builder);
			}
		}

		public class ordersRow : DataRow
		{
			internal ordersRow(DataRowBuilder a_builder) : base(a_builder)
			{
			}

			public string order_id
			{
				// Each getter casts the stored value, and a new row's columns start as DBNull, so
				// reading a column not yet set throws InvalidCastException.
				get { return (string)this["order_id"]; }
				set { this["order_id"]=value; }
			}

			public string bs_flag
			{
				get { return (string)this["bs_flag"]; }
				set { this["bs_flag"]=value; }
			}

			public decimal price
			{
				get { return (decimal)this["price"]; }
				set { this["price"]=value; }
			}

			public decimal qty
			{
				get { return (decimal)this["qty"]; }
				set { this["qty"]=value; }
			}

			public string client_acc_id
			{
				get { return (string)this["client_acc_id"]; }
				set { this["client_acc_id"]=value; }
			}

			public string product_id
			{
				get { return (string)this["product_id"]; }
				set { this["product_id"]=value; }
			}

			public string order_status
			{
				get { return (string)this["order_status"]; }
				set { this["order_status"]=value; }
			}
		}
	}
}
