/*
 * A two-list picker dialog. The left list is filled from a DataTable column by the second
 * constructor. The user moves entries between the lists by double-click or with the four arrow
 * buttons, and OK copies the right list into Items and sets DialogResult. Each move adds an
 * entry's string to one list and removes it from the other. Items stays empty until OK is clicked,
 * and ItemsString renders it as a parenthesised list of quoted literals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Com.Garravik.MES.App
{
    /// <summary>
    /// 多选窗体
    /// </summary>
    public partial class SelectedItems : Form
    {
        /// <summary>
        /// Filled only by cmdOK_Click and never cleared, so each OK click appends the right list
        /// again.
        /// </summary>
        private List<string> _selectedItems = null;

        public SelectedItems()
        {
            InitializeComponent();

            _selectedItems = new List<string>();

            // Handlers are wired here and not in the designer file, so other constructors must
            // chain to this one, as the DataTable constructor does with : this().
            this.lstSource.DoubleClick += new EventHandler(lstSource_DoubleClick);
            this.lstDesc.DoubleClick += new EventHandler(lstDesc_DoubleClick);
            this.cmdSelectAll.Click += new EventHandler(cmdSelectAll_Click);
            this.cmdSelectOne.Click += new EventHandler(cmdSelectOne_Click);
            this.cmdUnSelectAll.Click += new EventHandler(cmdUnSelectAll_Click);
            this.cmdUnSelectOne.Click += new EventHandler(cmdUnSelectOne_Click);
            this.cmdOK.Click += new EventHandler(cmdOK_Click);

        }

        #region Public Members

        public List<string> Items
        {
            // Returns the live list rather than a copy.
            get { return this._selectedItems; }
        }


        public static string GetListItemString(ListBox listBox)
        {
            // A null or empty list box gives an empty string, not "()".
            if (listBox == null || listBox.Items.Count == 0)
                return string.Empty;

            string temp = "(";

            for (int i = 0; i < listBox.Items.Count; i++)
            {
                // Wraps each item in single quotes with embedded quotes doubled; items A and
                // O'Neil build "('A','O''Neil',".
                temp += string.Format("'{0}',", listBox.Items[i].ToString().Replace("'", "''"));
            }

            // The loop always ends on a comma, which is removed here to give ('A','O''Neil').
            temp = temp.Remove(temp.LastIndexOf(','), 1);
            temp += ")";

            return temp;
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public string ItemsString
        {
            get
            {
                // Same format as GetListItemString, but built over the items accepted with OK.
                if (this._selectedItems == null || this._selectedItems.Count == 0)
                    return string.Empty;

                string temp = "(";

                foreach (string item in this._selectedItems)
                {
                    temp += string.Format("'{0}',", item.Replace("'", "''"));
                }

                temp = temp.Remove(temp.LastIndexOf(','), 1);
                temp += ")";

                return temp;
            }
        }

        #endregion

        #region Private Members

        private void lstDesc_DoubleClick(object sender, EventArgs e)
        {
            // Moves only the single SelectedItem, even under MultiExtended selection; the null
            // check skips double-clicks when nothing is selected.
            if (this.lstDesc.Items.Count > 0 && this.lstDesc.SelectedItem != null)
            {
                // Add runs before Remove because Remove changes SelectedItem.
                this.lstSource.Items.Add(this.lstDesc.SelectedItem.ToString());

                this.lstDesc.Items.Remove(this.lstDesc.SelectedItem);
            }
        }

        private void lstSource_DoubleClick(object sender, EventArgs e)
        {
            if (this.lstSource.Items.Count > 0 && this.lstSource.SelectedItem != null)
            {
                this.lstDesc.Items.Add(this.lstSource.SelectedItem.ToString());

                this.lstSource.Items.Remove(this.lstSource.SelectedItem);
            }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // Appends the right list in display order; setting DialogResult then closes the form
            // when it was shown modally.
            if (this.lstDesc.Items.Count > 0)
            {
                for (int i = 0; i < this.lstDesc.Items.Count; i++)
                {
                    this._selectedItems.Add(this.lstDesc.Items[i].ToString());
                }
            }

            this.DialogResult = DialogResult.OK;
        }

        private void cmdUnSelectOne_Click(object sender, EventArgs e)
        {
            if (this.lstDesc.SelectedItems.Count > 0)
            {
                // Values are collected first, because removing from Items while indexing
                // SelectedItems would shift that collection.
                List<string> SourceMembers = new List<string>();

                for (int i = 0; i < this.lstDesc.SelectedItems.Count; i++)
                {
                    this.lstSource.Items.Add(this.lstDesc.SelectedItems[i].ToString());

                    SourceMembers.Add(this.lstDesc.SelectedItems[i].ToString());
                }

                foreach (string member in SourceMembers)
                {
                    // Remove by value drops the first equal string, so with duplicate entries it
                    // may remove an unselected copy; the count moved still matches.
                    this.lstDesc.Items.Remove(member);
                }
            }
        }

        private void cmdUnSelectAll_Click(object sender, EventArgs e)
        {
            if (this.lstDesc.Items.Count > 0)
            {
                for (int i = 0; i < this.lstDesc.Items.Count; i++)
                {
                    this.lstSource.Items.Add(this.lstDesc.Items[i].ToString());
                }
            }

            // Clear runs outside the if and does nothing when the list is already empty.
            this.lstDesc.Items.Clear();
        }

        private void cmdSelectOne_Click(object sender, EventArgs e)
        {
            if (this.lstSource.SelectedItems.Count > 0)
            {
                // Mirror of cmdUnSelectOne_Click in the other direction, collecting values before
                // removing them.
                List<string> SourceMembers = new List<string>();

                for (int i = 0; i < this.lstSource.SelectedItems.Count; i++)
                {
                    this.lstDesc.Items.Add(this.lstSource.SelectedItems[i].ToString());

                    SourceMembers.Add(this.lstSource.SelectedItems[i].ToString());
                }

                foreach (string member in SourceMembers)
                {
                    // With duplicates, the first equal string is removed, not necessarily the
                    // selected one.
                    this.lstSource.Items.Remove(member);
                }
            }
        }

        private void cmdSelectAll_Click(object sender, EventArgs e)
        {
            if (this.lstSource.Items.Count > 0)
            {
                for (int i = 0; i < this.lstSource.Items.Count; i++)
                {
                    this.lstDesc.Items.Add(this.lstSource.Items[i].ToString());
                }
            }

            // The source is emptied only after every item has been copied.
            this.lstSource.Items.Clear();
        }

        /// <summary>
        /// Constructor with All Items & Display Column
        /// </summary>
        /// <param name="bindSource"></param>
        /// <param name="displayMember"></param>
        public SelectedItems(DataTable bindSource, string displayMember)
            : this()
        {
            // A null table, no rows or a missing column returns early with an empty left list
            // instead of throwing.
            if (bindSource == null || bindSource.Rows.Count <= 0 || !bindSource.Columns.Contains(displayMember))
                return;

            foreach (DataRow dr in bindSource.Rows)
            {
                // DBNull cells become empty strings through ToString.
                this.lstSource.Items.Add(dr[displayMember].ToString());
            }
        }


        #endregion
    }
}
