/*
 * Starts the client as a Windows Forms application: it shows a wait cursor, initialises the shared
 * client settings, plugs in the setup setting, icon library and lookup processor, initialises the
 * application settings, then runs a login view as the main form. Any startup exception is written
 * to the console and shown in a message box. The other methods are console routines that build a
 * one-row order data set, wrap it in an order action and hand it to the order flow service from
 * the object repository; testAdd returns the resulting order, which testCancel takes as its input.
 */
using mts.info;
using System;

namespace mts
{
	class StartClient
	{
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]  // this is MUST!!!
        static void Main(string[] args)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // Settings are initialised before the setup setting, icon library and lookup
                // processor are assigned, and initialised again after them below.
                lib.info.ClientInfo.initSetting();  // must be firstly called!!!

                lib.info.ClientInfo.ClientSetupSetting = new MTSClientSetupSetting();
                lib.info.ClientInfo.CurrentIconLibrary = new mts.icons.MTSIconLib();
                lib.info.ClientInfo.LookupProcesser = new MTSLookupTableProcessor();

                mts.info.MTSInfo.initSetting();
                mts.info.MTSClientInfo.initSetting();

                lib.info.ClientInfo.initSetting();
                {
                    ui.ViewLoginAdv viewLogin = new ui.ViewLoginAdv();
                    System.Windows.Forms.Form formLogin = lib.ui.form.UIForm.createForm(viewLogin);
                    formLogin.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                    // Hiding the control box removes the title bar's close, minimise and maximise
                    // buttons, so the window can only be closed by the view itself.
                    formLogin.ControlBox = false;

                    // Blocks on the message loop until the login form closes, after which Main
                    // returns.
                    System.Windows.Forms.Application.Run(formLogin);
                }
            }
            catch (Exception e)
            {
                // Only the message text reaches the user; the full exception with stack trace goes
                // to the console.
                Console.WriteLine(e);
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
		}

        private static void testCancel(order.DSOrders sourceOrder)
        {
            order.IOrderFlowManager orderFlow = (order.IOrderFlowManager)lib.service.ObjectRepository.getServerService(MTSServiceNames.OrderFlowManager);
            // Reads the first row only, so a source data set with no order rows throws here.
            string orderID = sourceOrder.orders[0].order_id;

            order.DSOrders ds = new order.DSOrders();
            order.DSOrders.ordersRow row = ds.orders.NewordersRow();
            // The row is added to the table before its fields are filled; a cancel action carries
            // nothing but the order id.
            ds.orders.AddordersRow(row);

            row.order_id = orderID;
            order.OrderAction action = new order.OrderAction();
            action.actionCode = order.OrderActionCode.Cancel;

            action.actionOrder = ds;

            orderFlow.performOrderAction(action);

            System.Console.WriteLine("Cancel Completed");
            // Waits for Enter before returning.
            System.Console.ReadLine();
        }

        private static void testUpdate(order.DSOrders sourceOrder)
        {
            order.IOrderFlowManager orderFlow = (order.IOrderFlowManager)lib.service.ObjectRepository.getServerService(MTSServiceNames.OrderFlowManager);
            // The target order is found by asking the service for order number "5", not from the
            // parameter.
            string orderID = orderFlow.getOrderByNo("5").orders[0].order_id;

            order.DSOrders ds = new order.DSOrders();
            order.DSOrders.ordersRow row = ds.orders.NewordersRow();
            ds.orders.AddordersRow(row);

            row.order_id = orderID;
            // The update sends the new price and quantity together with the order id.
            row.price = 10;
            row.qty = 2000;

            order.OrderAction action = new order.OrderAction();
            action.actionCode = order.OrderActionCode.Update;

            action.actionOrder = ds;

            orderFlow.performOrderAction(action);

            System.Console.WriteLine("Update Completed");
            System.Console.ReadLine();
        }

        private static order.DSOrders testAdd()
        {
            order.DSOrders ds = new order.DSOrders();
            order.DSOrders.ordersRow row = ds.orders.NewordersRow();
            ds.orders.AddordersRow(row);

            ds.orders[0].bs_flag = "B";
            ds.orders[0].price = 12.23m;
            ds.orders[0].qty = 20000;
            ds.orders[0].client_acc_id = "1";
            ds.orders[0].product_id = "1";
            ds.orders[0].order_status = order.OrderStatus.New;

            order.OrderAction action = new order.OrderAction();
            action.actionCode = order.OrderActionCode.Add;
            action.actionOrder = ds;

            order.IOrderFlowManager orderFlow = (order.IOrderFlowManager)lib.service.ObjectRepository.getServerService(MTSServiceNames.OrderFlowManager);
            // Unlike cancel and update, the add call returns the order data set produced by the
            // service.
            order.DSOrders resultOrder = orderFlow.performOrderActionAndReturnOrder(action);

            System.Console.WriteLine("Add Completed");
            System.Console.ReadLine();
            return resultOrder;
        }

        private static void testLogin()
        {
            lib.info.ClientInfo.initSetting();

            lib.info.AppInfo.HostRemoting = "127.0.0.1";
            lib.info.AppInfo.ChannelRemoting = "tcp";
            // Remoting calls go to the local host over tcp on port 16000.
            lib.info.AppInfo.PortRemoting = 16000;

            lib.service.ISecurityService service = (lib.service.ISecurityService)lib.service.ObjectRepository.getServerService(lib.info.ServiceNames.SECURITY);

            lib.info.ClientInfo.CurrentLogonUser = "TESTUSER";
            // The logon user must be set before the setup setting is loaded.
            lib.info.ClientInfo.initSetupSetting();
        }
    }
}
