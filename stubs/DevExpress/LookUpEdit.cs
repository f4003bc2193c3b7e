// Stands in for DevExpress.XtraEditors.LookUpEdit of the DevExpress UI suite: a plain WinForms drop-down list
// bound to a table, whose settings are made through Properties.
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls
{
    public class LookUpColumnInfo
    {
        public string FieldName = string.Empty;
    }
}

namespace DevExpress.XtraEditors
{
    public class LookUpEdit : ComboBox
    {
        public LookUpEditProperties Properties;

        public LookUpEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties = new LookUpEditProperties(this);
        }
    }

    public class LookUpEditProperties
    {
        private ComboBox m_owner;

        // The list shows one field; the shown columns and the header/footer are kept for the caller.
        public List<LookUpColumnInfo> Columns = new List<LookUpColumnInfo>();
        public bool ShowHeader = true;
        public bool ShowFooter = true;

        public LookUpEditProperties(ComboBox owner)
        {
            m_owner = owner;
        }

        public int DropDownRows
        {
            get { return m_owner.MaxDropDownItems; }
            set { m_owner.MaxDropDownItems = value > 0 ? value : 1; }
        }

        public object DataSource
        {
            get { return m_owner.DataSource; }
            set { m_owner.DataSource = value; }
        }

        public string DisplayMember
        {
            get { return m_owner.DisplayMember; }
            set { m_owner.DisplayMember = value; }
        }

        public string ValueMember
        {
            get { return m_owner.ValueMember; }
            set { m_owner.ValueMember = value; }
        }
    }
}
