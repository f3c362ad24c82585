/*
 * Describes aggregate columns for a table display and totals a column. UIControlAggregateStyle is
 * a designer component that holds an expression, a DataTable, a target UINumericTextBox and an
 * aggregate mode, which is Sum unless set. Its properties only store and return these values.
 * UIControlAggregateStyleCollection keeps styles in a typed list. UIControlCalcAggregateEventArgs
 * carries a table and an optional extra row to a handler, and calcSum totals one column over both.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Data;
using lib.ui.control;
using lib.util;

namespace lib.ui.appform
{
    /// <summary>
    /// Summary description for UIControlAggregateStyle.
    /// </summary>
    [Serializable, DesignTimeVisible(false)]
    public class UIControlAggregateStyle : System.ComponentModel.Component
    {
        private string _expression;
        private UINumericTextBox _textBox;
        private DataTable _dataTable;
        /// <summary>
        /// Starts at Sum to match the DefaultValue on aggregateMode, so the designer does not write
        /// the default out.
        /// </summary>
        private UIControlTableAggregateMode _aggregateMode = UIControlTableAggregateMode.Sum;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Designer constructor: registers the component with the given container, which then
        /// disposes it along with the container's other components.
        /// </summary>
        public UIControlAggregateStyle(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        public UIControlAggregateStyle()
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            InitializeComponent();
        }

        [DefaultValue(null)]
        public string expression
        {
            set
            {
                // Every assigned value goes through Library.toNonZeroLengthString before it is
                // stored, so the getter may return a different value from the one set.
                this._expression = Library.toNonZeroLengthString(value);
            }

            get
            {
                return this._expression;
            }
        }

        [DefaultValue(null)]
        public DataTable dataTable
        {
            set
            {
                this._dataTable = value;
            }

            get
            {
                return this._dataTable;
            }
        }

        [DefaultValue(null)]
        public UINumericTextBox textBox
        {
            set
            {
                this._textBox = value;
            }

            get
            {
                return this._textBox;
            }
        }

        [DefaultValue(UIControlTableAggregateMode.Sum)]
        public UIControlTableAggregateMode aggregateMode
        {
            set
            {
                this._aggregateMode = value;
            }

            get
            {
                return this._aggregateMode;
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }

    /// <summary>
    /// Typed wrapper over CollectionBase; Add returns the index the style was stored at.
    /// </summary>
    public class UIControlAggregateStyleCollection : System.Collections.CollectionBase
    {
        public void Remove(UIControlAggregateStyle C)
        {
            this.List.Remove(C);
        }

        public int Add(UIControlAggregateStyle C)
        {
            return this.List.Add(C);
        }

        /// <summary>
        /// Adds the styles one at a time in array order, so they keep their relative order after
        /// any styles already in the list.
        /// </summary>
        public void AddRange(UIControlAggregateStyle[] C)
        {
            foreach (UIControlAggregateStyle aggregateStyle in C)
            {
                this.List.Add(aggregateStyle);
            }
        }

        /// <summary>
        /// Read-only indexer that casts the stored item back to UIControlAggregateStyle.
        /// </summary>
        public UIControlAggregateStyle this[int index]
        {
            get
            {
                return (UIControlAggregateStyle)this.List[index];
            }
        }
    }

    public class UIControlCalcAggregateEventArgs : System.EventArgs
    {
        /// <summary>
        /// Table whose column is totalled; calcSum needs it set before it is called.
        /// </summary>
        public DataTable dataTable = null;
        /// <summary>
        /// Optional extra row whose value calcSum adds on top of the table total; null means no
        /// extra row.
        /// </summary>
        public DataRow newDataRow = null;

        void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// Maps DBNull to zero. Any other value is unboxed directly, so it must already be a boxed
        /// decimal: a boxed double or int raises InvalidCastException.
        /// </summary>
        decimal getDecimal(object a_value)
        {
            if (!a_value.Equals(System.Convert.DBNull))
            {
                return (decimal)a_value;
            }
            else
            {
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Example: table rows holding 10 and 5.5 in the column, plus a newDataRow holding 2, give
        /// 15.5 + 2 = 17.5.
        /// </summary>
        public decimal calcSum(string a_column)
        {
            // DataTable.Compute returns DBNull when there are no rows or every value is null, and
            // getDecimal turns that into 0. The column name is placed into the expression text as
            // given.
            decimal result = getDecimal(this.dataTable.Compute("sum(" + a_column + ")", null));

            if (this.newDataRow != null)
            {
                // Added to the computed total, so the row must not already be in dataTable.Rows or
                // it is counted twice. A DBNull value here adds 0.
                result += getDecimal(this.newDataRow[a_column]);
            }

            return result;
        }
    }
}
