/*
 * At construction, builds a settings page by reflecting over a fixed list of AppState property
 * names, with a label and a type-matched editor in a two-column table for each name found. Each
 * editor carries its PropertyInfo in Tag, which links loading to saving. SetupControlsPerFocus
 * loads values whenever the control becomes visible; editor_Changed writes one back to
 * AppState.State and raises Changed. The m_loading flag keeps the load from being saved again as
 * if it were an edit.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MediaManager.Dialogs;
using MediaManager.GUI;

namespace MediaManager
{
    /// <summary>
    /// The settings tab: one row per user setting of AppState (check box, number, text or list),
    /// raising Changed on each edit, and a button that resets the app state.
    /// </summary>
    public class SettingsCtrl : SettingsControlBase
    {
        /// <summary>
        /// The AppState properties the user may change here.
        /// </summary>
        private static readonly string[] SettingNames =
        {
            "SyncOnConnect", "ShowOverwriteWarning", "ShowNotEnoughSpaceWarning",
            "CopyMusicFiles", "CopyPhotoFiles", "CopyVideoFiles", "OptimizeVideoEncodingForDevice",
            "DeviceStorageUsePercentage", "EnableCDDBLookup", "RipMusicRoot", "BackupFolder",
            "MaxDownloadJobs", "FeedAutoRefreshPeriod", "PromptRssFileSubscribe", "ShowFeedDirectoryWebPage",
            "UseProxyServerHostAndPortOverride", "ProxyServerHostOverride", "ProxyServerPortOverride",
            "ParentalLock", "FeedRatingThreshold", "CultureOverride",
        };

        /// <summary>
        /// Filled row by row across two columns: a label then its editor for each setting, and
        /// finally the reset button alone in the first cell of the last row.
        /// </summary>
        private TableLayoutPanel settingsTable;
        private Button resetButton;
        /// <summary>
        /// True while SetupControlsPerFocus fills the editors, so the change events that filling
        /// fires are not taken as user edits.
        /// </summary>
        private bool m_loading;

        public SettingsCtrl()
        {
            AutoScroll = true;
            settingsTable = new TableLayoutPanel();
            settingsTable.ColumnCount = 2;
            settingsTable.AutoSize = true;
            settingsTable.Dock = DockStyle.Top;
            settingsTable.Padding = new Padding(8);

            foreach (string name in SettingNames)
            {
                PropertyInfo property = typeof(AppState).GetProperty(name);
                // A name with no matching public AppState property gets no row and causes no
                // error.
                if (property == null)
                    continue;
                Label label = new Label();
                // Inserts a space at each lower-to-upper case boundary. SyncOnConnect becomes
                // "Sync On Connect", but EnableCDDBLookup becomes "Enable CDDBLookup", since no
                // lower-case letter comes before the L.
                label.Text = Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
                label.AutoSize = true;
                label.Anchor = AnchorStyles.Left;
                settingsTable.Controls.Add(label);
                settingsTable.Controls.Add(CreateEditor(property));
            }

            resetButton = new Button();
            resetButton.Text = ResourceMgr.Main.Localized("ResetAppState");
            resetButton.AutoSize = true;
            resetButton.Click += new EventHandler(resetButton_Click);
            settingsTable.Controls.Add(resetButton);

            Controls.Add(settingsTable);
        }

        /// <summary>
        /// Chooses the editor by property type: bool gives a CheckBox, int a NumericUpDown, any
        /// enum a drop-down of its names, and every other type a TextBox. Every editor's change
        /// event is hooked to editor_Changed.
        /// </summary>
        private Control CreateEditor(PropertyInfo property)
        {
            Control editor;
            if (property.PropertyType == typeof(bool))
            {
                CheckBox box = new CheckBox();
                box.CheckedChanged += new EventHandler(editor_Changed);
                editor = box;
            }
            else if (property.PropertyType == typeof(int))
            {
                NumericUpDown number = new NumericUpDown();
                // Minimum stays at the NumericUpDown default of 0, so the range is 0 to
                // int.MaxValue and the cast back to int in editor_Changed stays in range.
                number.Maximum = int.MaxValue;
                number.ValueChanged += new EventHandler(editor_Changed);
                editor = number;
            }
            else if (property.PropertyType.IsEnum)
            {
                ComboBox list = new ComboBox();
                list.DropDownStyle = ComboBoxStyle.DropDownList;
                list.Items.AddRange(Enum.GetNames(property.PropertyType));
                list.SelectedIndexChanged += new EventHandler(editor_Changed);
                editor = list;
            }
            else
            {
                TextBox text = new TextBox();
                text.Width = 300;
                // A text box commits on Leave, not on every keystroke, so a half-typed value is
                // never written and one edit raises Changed at most once.
                text.Leave += new EventHandler(editor_Changed);
                editor = text;
            }
            editor.Tag = property;
            return editor;
        }

        /// <summary>
        /// Shows the current AppState values.
        /// </summary>
        public override void SetupControlsPerFocus()
        {
            m_loading = true;
            try
            {
                // Labels and the reset button have no Tag and are passed over; only editors carry
                // a PropertyInfo.
                foreach (Control editor in settingsTable.Controls)
                {
                    PropertyInfo property = editor.Tag as PropertyInfo;
                    if (property == null)
                        continue;
                    object value = property.GetValue(AppState.State, null);
                    if (editor is CheckBox)
                        ((CheckBox)editor).Checked = (bool)value;
                    else if (editor is NumericUpDown)
                        ((NumericUpDown)editor).Value = Math.Max(0, (int)value);
                    else if (editor is ComboBox)
                        ((ComboBox)editor).SelectedItem = value.ToString();
                    else
                        editor.Text = value as string ?? String.Empty;
                }
            }
            finally
            {
                // Cleared in finally, so a cast that throws does not leave every later edit
                // ignored.
                m_loading = false;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Reloading on every show picks up values changed elsewhere since the page was last
            // visible.
            if (Visible)
                SetupControlsPerFocus();
        }

        private void editor_Changed(object sender, EventArgs e)
        {
            if (m_loading)
                return;
            Control editor = (Control)sender;
            PropertyInfo property = (PropertyInfo)editor.Tag;
            object value;
            if (editor is CheckBox)
                value = ((CheckBox)editor).Checked;
            else if (editor is NumericUpDown)
                value = (int)((NumericUpDown)editor).Value;
            else if (editor is ComboBox)
                value = Enum.Parse(property.PropertyType, (string)((ComboBox)editor).SelectedItem);
            else
                value = editor.Text;
            // Boxed values are compared with Equals, so leaving a text box unaltered or
            // re-selecting the same item writes nothing and raises no Changed.
            if (Equals(value, property.GetValue(AppState.State, null)))
                return;
            property.SetValue(AppState.State, value, null);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// After a confirmation, the main form shuts down and deletes the user's configuration
        /// (ResetAppState); the program then starts again with a fresh state.
        /// </summary>
        private void resetButton_Click(object sender, EventArgs e)
        {
            SNMessageBoxResult answer = SNMessageBox.Show(this, ResourceMgr.Main.Localized("ResetAppStateQuestion"),
                Application.ProductName, SNMessageBoxButtons.YesNo, SNMessageBoxIcon.Question);
            if (answer != SNMessageBoxResult.Yes)
                return;
            // The reset event is raised before RestartApp is set and the form is closed, so its
            // handlers run while the form is still open.
            OnResetAppState(EventArgs.Empty);
            MainForm.RestartApp = true;
            Form form = FindForm();
            // FindForm returns null when the control is not on a form; then only the event and the
            // flag take effect.
            if (form != null)
                form.Close();
        }
    }
}
