/*
 * Lets the user list their own CodeKeep snippets or search the repository, and shows the results
 * in a read-only grid. The Go button or Enter in the search box calls LoadGrid, which empties the
 * grid and, depending on the checked option, calls the web service. SetSnippetGrid then turns the
 * returned snippets into a DataTable, binds it, sizes the columns and hides most of them. Grid
 * mouse handlers track the clicked row, so a double-click opens the snippet and a right-click on a
 * row header offers deletion, allowed only when the row's UserId matches the one stored in the
 * registry. The grid must always be bound to a DataTable, which the Load handler sets up before
 * any search can run.
 */
#region Using directives

using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.ApplicationBlocks.ExceptionManagement;

#endregion

namespace CodeKeepVS2003Addin {
	/// <summary>
	/// Summary description for SearchForm.
	/// </summary>
	public class SearchForm : System.Windows.Forms.Form {
		private System.Windows.Forms.PictureBox		pictureBox1;
		private System.Windows.Forms.Button			btnClose;
		private System.Windows.Forms.DataGrid		grdSnippets;
		private System.Windows.Forms.Label			label1;
		private System.Windows.Forms.RadioButton	rdoAllMySnippets;
		private System.Windows.Forms.RadioButton	rdoSearchRepository;
		private System.Windows.Forms.Button			btnGo;
		private System.Windows.Forms.GroupBox		grpSearchCriteria;
		private System.Windows.Forms.Label			lblSearchFor;
		private System.Windows.Forms.TextBox		txtSearchFor;
		private System.Windows.Forms.Label			lblSearchBy;
		private System.Windows.Forms.ComboBox		cboSearchBy;
		private System.Windows.Forms.Label			lblSearchUsing;
		private System.Windows.Forms.ComboBox		cboSearchUsing;
		private System.Windows.Forms.Label			lblSearchLanguage;
		private System.Windows.Forms.CheckedListBox	chkLanguageList;
		/// <summary>
		/// Table last built by ConvertToDataTable; SetSnippetGrid reads its column count to drive
		/// column sizing.
		/// </summary>
		private System.Data.DataTable				m_snippetsTable;
		private System.Windows.Forms.ContextMenu	ctxGrid;
		/// <summary>
		/// Screen position of the last right-click, kept so OnDeleteSnippet can hit-test the row
		/// later, after the cursor has moved onto the menu.
		/// </summary>
		private System.Drawing.Point				m_rightClickPoint;
		private System.Windows.Forms.Label			lblSnippetCount;
		private System.Windows.Forms.CheckBox		chkAllLanguages;
		private System.Windows.Forms.Label			label2;
		private System.Windows.Forms.Label			label3;
		/// <summary>
		/// Caption used for every message box the form shows.
		/// </summary>
		private const					string		MSGBOX_TITLE = "CodeKeep";
		private const					string		ERR_SOURCE = "CodeKeep";
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SearchForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SearchForm));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.grdSnippets = new System.Windows.Forms.DataGrid();
			this.ctxGrid = new System.Windows.Forms.ContextMenu();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnGo = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.rdoAllMySnippets = new System.Windows.Forms.RadioButton();
			this.rdoSearchRepository = new System.Windows.Forms.RadioButton();
			this.grpSearchCriteria = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.chkLanguageList = new System.Windows.Forms.CheckedListBox();
			this.lblSearchLanguage = new System.Windows.Forms.Label();
			this.cboSearchUsing = new System.Windows.Forms.ComboBox();
			this.lblSearchUsing = new System.Windows.Forms.Label();
			this.cboSearchBy = new System.Windows.Forms.ComboBox();
			this.lblSearchBy = new System.Windows.Forms.Label();
			this.txtSearchFor = new System.Windows.Forms.TextBox();
			this.lblSearchFor = new System.Windows.Forms.Label();
			this.chkAllLanguages = new System.Windows.Forms.CheckBox();
			this.lblSnippetCount = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.grdSnippets)).BeginInit();
			this.grpSearchCriteria.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(768, 60);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// grdSnippets
			// 
			this.grdSnippets.BackgroundColor = System.Drawing.Color.LightSlateGray;
			this.grdSnippets.CaptionBackColor = System.Drawing.Color.SteelBlue;
			this.grdSnippets.CaptionForeColor = System.Drawing.Color.White;
			this.grdSnippets.CaptionText = "Snippets";
			this.grdSnippets.ContextMenu = this.ctxGrid;
			this.grdSnippets.DataMember = "";
			this.grdSnippets.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.grdSnippets.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.grdSnippets.Location = new System.Drawing.Point(8, 364);
			this.grdSnippets.Name = "grdSnippets";
			this.grdSnippets.PreferredColumnWidth = 100;
			this.grdSnippets.PreferredRowHeight = 20;
			this.grdSnippets.ReadOnly = true;
			this.grdSnippets.Size = new System.Drawing.Size(748, 228);
			this.grdSnippets.TabIndex = 1;
			this.grdSnippets.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdSnippets_MouseDown);
			this.grdSnippets.DoubleClick += new System.EventHandler(this.grdSnippets_DoubleClick);
			this.grdSnippets.MouseUp += new System.Windows.Forms.MouseEventHandler(this.grdSnippets_MouseUp);
			// 
			// btnClose
			// 
			this.btnClose.BackColor = System.Drawing.Color.SteelBlue;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnClose.ForeColor = System.Drawing.Color.White;
			this.btnClose.Location = new System.Drawing.Point(680, 600);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 32);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnGo
			// 
			this.btnGo.BackColor = System.Drawing.Color.SteelBlue;
			this.btnGo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnGo.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnGo.ForeColor = System.Drawing.Color.White;
			this.btnGo.Location = new System.Drawing.Point(28, 168);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(40, 32);
			this.btnGo.TabIndex = 3;
			this.btnGo.Text = "Go";
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(12, 68);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(740, 28);
			this.label1.TabIndex = 4;
			this.label1.Text = "Search for Snippets";
			// 
			// rdoAllMySnippets
			// 
			this.rdoAllMySnippets.Location = new System.Drawing.Point(28, 128);
			this.rdoAllMySnippets.Name = "rdoAllMySnippets";
			this.rdoAllMySnippets.Size = new System.Drawing.Size(140, 24);
			this.rdoAllMySnippets.TabIndex = 5;
			this.rdoAllMySnippets.Text = "View all my snippets";
			this.rdoAllMySnippets.Click += new System.EventHandler(this.rdoAllMySnippets_Click);
			// 
			// rdoSearchRepository
			// 
			this.rdoSearchRepository.Location = new System.Drawing.Point(28, 104);
			this.rdoSearchRepository.Name = "rdoSearchRepository";
			this.rdoSearchRepository.Size = new System.Drawing.Size(204, 24);
			this.rdoSearchRepository.TabIndex = 6;
			this.rdoSearchRepository.Text = "Search the CodeKeep repository";
			this.rdoSearchRepository.Click += new System.EventHandler(this.rdoSearchRepository_Click);
			// 
			// grpSearchCriteria
			// 
			this.grpSearchCriteria.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.label3,
																							this.label2,
																							this.chkLanguageList,
																							this.lblSearchLanguage,
																							this.cboSearchUsing,
																							this.lblSearchUsing,
																							this.cboSearchBy,
																							this.lblSearchBy,
																							this.txtSearchFor,
																							this.lblSearchFor,
																							this.chkAllLanguages});
			this.grpSearchCriteria.Enabled = false;
			this.grpSearchCriteria.Location = new System.Drawing.Point(248, 104);
			this.grpSearchCriteria.Name = "grpSearchCriteria";
			this.grpSearchCriteria.Size = new System.Drawing.Size(504, 248);
			this.grpSearchCriteria.TabIndex = 7;
			this.grpSearchCriteria.TabStop = false;
			this.grpSearchCriteria.Text = "Search Criteria";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(268, 88);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(212, 36);
			this.label3.TabIndex = 11;
			this.label3.Text = "Only snippets marked as \"Public\" will be returned in the search results.";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(268, 68);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 20);
			this.label2.TabIndex = 10;
			this.label2.Text = "Remember:";
			// 
			// chkLanguageList
			// 
			this.chkLanguageList.CheckOnClick = true;
			this.chkLanguageList.Items.AddRange(new object[] {
																 "ASP",
																 "ASP.NET",
																 "CodeSmith",
																 "C++",
																 "C#",
																 "CSS",
																 "HTML",
																 "Java",
																 "JavaScript",
																 "Other",
																 "Perl",
																 "PHP",
																 "Python",
																 "SQL",
																 "VB.NET",
																 "VB6",
																 "VBA",
																 "VBScript",
																 "XML",
																 "XSL"});
			this.chkLanguageList.Location = new System.Drawing.Point(84, 136);
			this.chkLanguageList.MultiColumn = true;
			this.chkLanguageList.Name = "chkLanguageList";
			this.chkLanguageList.Size = new System.Drawing.Size(408, 100);
			this.chkLanguageList.TabIndex = 7;
			// 
			// lblSearchLanguage
			// 
			this.lblSearchLanguage.Location = new System.Drawing.Point(16, 112);
			this.lblSearchLanguage.Name = "lblSearchLanguage";
			this.lblSearchLanguage.Size = new System.Drawing.Size(68, 24);
			this.lblSearchLanguage.TabIndex = 6;
			this.lblSearchLanguage.Text = "Language:";
			// 
			// cboSearchUsing
			// 
			this.cboSearchUsing.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSearchUsing.Items.AddRange(new object[] {
																"All of the words entered",
																"Any of the words entered",
																"The exact phrase entered"});
			this.cboSearchUsing.Location = new System.Drawing.Point(84, 84);
			this.cboSearchUsing.Name = "cboSearchUsing";
			this.cboSearchUsing.Size = new System.Drawing.Size(172, 26);
			this.cboSearchUsing.TabIndex = 5;
			// 
			// lblSearchUsing
			// 
			this.lblSearchUsing.Location = new System.Drawing.Point(16, 88);
			this.lblSearchUsing.Name = "lblSearchUsing";
			this.lblSearchUsing.Size = new System.Drawing.Size(68, 23);
			this.lblSearchUsing.TabIndex = 4;
			this.lblSearchUsing.Text = "Using:";
			// 
			// cboSearchBy
			// 
			this.cboSearchBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSearchBy.ItemHeight = 18;
			this.cboSearchBy.Items.AddRange(new object[] {
															 "Title",
															 "Description"});
			this.cboSearchBy.Location = new System.Drawing.Point(84, 56);
			this.cboSearchBy.Name = "cboSearchBy";
			this.cboSearchBy.Size = new System.Drawing.Size(172, 26);
			this.cboSearchBy.TabIndex = 3;
			// 
			// lblSearchBy
			// 
			this.lblSearchBy.Location = new System.Drawing.Point(16, 60);
			this.lblSearchBy.Name = "lblSearchBy";
			this.lblSearchBy.Size = new System.Drawing.Size(68, 24);
			this.lblSearchBy.TabIndex = 2;
			this.lblSearchBy.Text = "By:";
			// 
			// txtSearchFor
			// 
			this.txtSearchFor.Location = new System.Drawing.Point(84, 32);
			this.txtSearchFor.Name = "txtSearchFor";
			this.txtSearchFor.Size = new System.Drawing.Size(408, 21);
			this.txtSearchFor.TabIndex = 1;
			this.txtSearchFor.Text = "";
			this.txtSearchFor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearchFor_KeyDown);
			// 
			// lblSearchFor
			// 
			this.lblSearchFor.Location = new System.Drawing.Point(16, 32);
			this.lblSearchFor.Name = "lblSearchFor";
			this.lblSearchFor.Size = new System.Drawing.Size(68, 28);
			this.lblSearchFor.TabIndex = 0;
			this.lblSearchFor.Text = "For:";
			// 
			// chkAllLanguages
			// 
			this.chkAllLanguages.Location = new System.Drawing.Point(84, 112);
			this.chkAllLanguages.Name = "chkAllLanguages";
			this.chkAllLanguages.TabIndex = 9;
			this.chkAllLanguages.Text = "All Languages";
			this.chkAllLanguages.CheckedChanged += new System.EventHandler(this.chkAllLanguages_CheckedChanged);
			// 
			// lblSnippetCount
			// 
			this.lblSnippetCount.Font = new System.Drawing.Font("Trebuchet MS", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSnippetCount.Location = new System.Drawing.Point(12, 336);
			this.lblSnippetCount.Name = "lblSnippetCount";
			this.lblSnippetCount.Size = new System.Drawing.Size(228, 23);
			this.lblSnippetCount.TabIndex = 8;
			// 
			// SearchForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(768, 642);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblSnippetCount,
																		  this.rdoSearchRepository,
																		  this.rdoAllMySnippets,
																		  this.label1,
																		  this.btnGo,
																		  this.btnClose,
																		  this.grdSnippets,
																		  this.pictureBox1,
																		  this.grpSearchCriteria});
			this.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SearchForm";
			this.Text = "Search CodeKeep";
			this.Load += new System.EventHandler(this.SearchForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.grdSnippets)).EndInit();
			this.grpSearchCriteria.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Builds one row per snippet with 17 columns in a fixed order. OnDeleteSnippet and
		/// grdSnippets_DoubleClick read cells by index (0 = SnippetId, 1 = Title, 16 = UserId), so
		/// adding, removing or reordering columns here shifts those lookups. It also stores the
		/// table in m_snippetsTable as a side effect.
		/// </summary>
		private DataTable ConvertToDataTable(Snippet[] snippets) {
			DataTable snippetsTable = new DataTable();
			snippetsTable.Columns.Add("SnippetId", Type.GetType("System.String"));
			snippetsTable.Columns.Add("Title", Type.GetType("System.String"));
			snippetsTable.Columns.Add("Language", Type.GetType("System.String"));
			snippetsTable.Columns.Add("Category", Type.GetType("System.String"));
			snippetsTable.Columns.Add("Views", Type.GetType("System.Int32"));
			snippetsTable.Columns.Add("Downloads", Type.GetType("System.Int32"));
			snippetsTable.Columns.Add("Access Level", Type.GetType("System.String"));
			snippetsTable.Columns.Add("Date Created", Type.GetType("System.DateTime"));
			snippetsTable.Columns.Add("Description", Type.GetType("System.String"));
			snippetsTable.Columns.Add("Last Updated", Type.GetType("System.DateTime"));
			snippetsTable.Columns.Add("Author", Type.GetType("System.String"));
			snippetsTable.Columns.Add("InputMethod", Type.GetType("System.String"));
			snippetsTable.Columns.Add("Notes", Type.GetType("System.String"));
			snippetsTable.Columns.Add("RowId", Type.GetType("System.Int32"));
			snippetsTable.Columns.Add("Text", Type.GetType("System.String"));
			snippetsTable.Columns.Add("Usage", Type.GetType("System.String"));
			snippetsTable.Columns.Add("UserId", Type.GetType("System.String"));

			DataRow row;
			foreach (Snippet snippet in snippets) {
				row = snippetsTable.NewRow();
				row["Access Level"] = snippet.Accessibility;
				row["Author"] = snippet.Author;
				row["Category"] = snippet.Category.Name;
				row["Date Created"] = snippet.DateCreated;
				row["Description"] = snippet.Description;
				row["Downloads"] = snippet.DownloadCount;
				row["InputMethod"] = snippet.InputMethod;
				// Language is converted for display, the reverse direction of the conversion
				// GetSearchLanguages applies before querying.
				row["Language"] = Utils.ConvertLanguageFromDB(snippet.Language);
				row["Last Updated"] = snippet.LastUpdated;
				row["Notes"] = snippet.Notes;
				row["RowId"] = snippet.RowId;
				row["SnippetId"] = snippet.SnippetId;
				row["Text"] = snippet.Text;
				row["Title"] = snippet.Title;
				row["Usage"] = snippet.Usage;
				row["UserId"] = snippet.UserId;
				row["Views"] = snippet.ViewCount;
				snippetsTable.Rows.Add(row);
			}

			m_snippetsTable = snippetsTable;
			
			return snippetsTable;
		}

		/// <summary>
		/// The DataSource cast requires the grid to already be bound to a DataTable, which
		/// SearchForm_Load ensures with an empty one. Rebinding to a new empty table clears old
		/// results, so a failed or empty fetch leaves the grid blank. If neither radio button is
		/// checked, nothing is fetched.
		/// </summary>
		private void LoadGrid() {
			for (int k = 0; k < ((DataTable)grdSnippets.DataSource).Rows.Count; k++)
				grdSnippets.UnSelect(k);
			grdSnippets.SetDataBinding(new DataTable(), "");
			if (this.rdoAllMySnippets.Checked)
				GetAllUserSnippets();
			if (this.rdoSearchRepository.Checked)
				SearchForSnippets();
		}

		private void btnGo_Click(object sender, System.EventArgs e) {
			LoadGrid();
		}

		/// <summary>
		/// Width is the widest measured cell text in the column, with a floor of 75, plus 8 pixels
		/// of padding. MeasureString wraps at 500, which bounds the measured width. Example: cells
		/// measuring 40, 120 and 90 give 120, so the width is 128. An empty table gives 75 + 8 =
		/// 83.
		/// </summary>
		private void AutoSizeColumn(int columnIndex) {
			float colWidth = 75.0f;
			int rowCount = ((DataTable)grdSnippets.DataSource).Rows.Count;
			Graphics gr = Graphics.FromHwnd(grdSnippets.Handle);
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			SizeF layout;
			for (int k = 0; k < rowCount; k++) {
				layout = gr.MeasureString(grdSnippets[k, columnIndex].ToString(), grdSnippets.Font, 500, format);
				if (layout.Width > colWidth)
					colWidth = layout.Width;
			}
			// The Graphics and StringFormat are created per call, so they are disposed here before
			// the width is applied.
			gr.Dispose();
			format.Dispose();
			grdSnippets.TableStyles[0].GridColumnStyles[columnIndex].Width = (int)colWidth + 8;
		}

		/// <summary>
		/// Leaves six columns visible (Title, Language, Views, Downloads, Access Level, Date
		/// Created). Columns hidden with zero width stay in the table, so the index-based lookups
		/// still find SnippetId and UserId.
		/// </summary>
		private void HideColumns() {
			grdSnippets.TableStyles[0].GridColumnStyles["SnippetId"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["Category"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["Description"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["Last Updated"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["InputMethod"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["Notes"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["RowId"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["Text"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["Usage"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["UserId"].Width = 0;
			grdSnippets.TableStyles[0].GridColumnStyles["Author"].Width = 0;
		}

		/// <summary>
		/// Clearing the old table style first avoids stacking styles on repeated searches. The new
		/// style is added after binding and before sizing, since AutoSizeColumn and HideColumns
		/// both address TableStyles[0].
		/// </summary>
		private void SetSnippetGrid(Snippet[] snippets) {
			grdSnippets.TableStyles.Clear();
			DataTable snippetsTable = ConvertToDataTable(snippets);
			grdSnippets.SetDataBinding(snippetsTable, "");
			DataGridTableStyle dataGridTableStyle = new DataGridTableStyle();
			grdSnippets.TableStyles.Add(dataGridTableStyle);
			// Layout is suspended while every column is measured and resized, then resumed once
			// hiding is done.
			grdSnippets.SuspendLayout();
			for (int k = 0; k < m_snippetsTable.Columns.Count; k++)
				AutoSizeColumn(k);
			HideColumns();
			grdSnippets.ResumeLayout();
			// The count is taken from the bound table, so it matches the rows shown.
			lblSnippetCount.Text = "# of Snippets Found: " + snippetsTable.Rows.Count;
		}

		#region Data Access Procedures
		/// <summary>
		/// Fetches every snippet owned by the UserId stored in the registry. A null or empty result
		/// clears the count label and shows a message instead of binding. Any exception is
		/// published, the cursor is restored and the message is shown, so the form stays usable.
		/// </summary>
		private void GetAllUserSnippets() {
			try {
				this.Cursor = Cursors.WaitCursor;
				CodeKeepService ws = new CodeKeepService();
				ws.Proxy = Utils.GetWebServiceProxy();
				// Timeout is in milliseconds: 30000 gives the call 30 seconds.
				ws.Timeout = 30000;
				string userId = Utils.GetRegistryValue("UserId") as string;
				Snippet[] snippets = ws.GetAllSnippets(userId);
				if (snippets == null || snippets.Length < 1) {
					lblSnippetCount.Text = string.Empty;
					MessageBox.Show("You currently do not have any code snippets stored in CodeKeep.", MSGBOX_TITLE);
				}
				else {
					SetSnippetGrid(snippets);
				}
				this.Cursor = Cursors.Default;
			}
			catch (Exception ex) {
				ExceptionManager.Publish(ex);
				this.Cursor = Cursors.Default;
				MessageBox.Show(ex.Message, MSGBOX_TITLE);
			}
		}

		/// <summary>
		/// Search criteria are read and the language list is checked before the wait cursor is set,
		/// so the early return needs no cursor reset.
		/// </summary>
		private void SearchForSnippets() {
			try {
				string searchFor = GetSearchFor();
				SearchBy searchBy = GetSearchBy();
				SearchUsing searchUsing = GetSearchUsing();
				string [] searchLanguages = GetSearchLanguages();
				// An empty language array means no language was checked; the service is not called
				// in that case.
				if (searchLanguages.Length < 1) {
					lblSnippetCount.Text = string.Empty;
					MessageBox.Show("You must choose at least one language to search from.", MSGBOX_TITLE);
					return;
				}
				this.Cursor = Cursors.WaitCursor;
				CodeKeepService ws = new CodeKeepService();
				ws.Proxy = Utils.GetWebServiceProxy();
				ws.Timeout = 30000;
				Snippet [] snippets = ws.SearchSnippets(searchFor, searchBy, searchUsing, searchLanguages);
				if (snippets == null || snippets.Length < 1) {
					lblSnippetCount.Text = string.Empty;
					MessageBox.Show("There are no code snippets in CodeKeep that match your search criteria.", MSGBOX_TITLE);
				}
				else {
					SetSnippetGrid(snippets);
				}
				this.Cursor = Cursors.Default;
			}
			catch (Exception ex) {
				ExceptionManager.Publish(ex);
				this.Cursor = Cursors.Default;
				MessageBox.Show(ex.Message, MSGBOX_TITLE);
			}
		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e) {
			this.Close();
		}

		private void rdoAllMySnippets_Click(object sender, System.EventArgs e) {
			DisableSearchFields();
		}

		private void rdoSearchRepository_Click(object sender, System.EventArgs e) {
			EnableSearchFields();
		}

		private void DisableSearchFields() {
			this.grpSearchCriteria.Enabled = false;
		}

		private void EnableSearchFields() {
			this.grpSearchCriteria.Enabled = true;
		}

		private string GetSearchFor() {
			// Single quotes are removed from the search text before it is sent, so "it's" becomes
			// "its".
			return this.txtSearchFor.Text.Replace("'", "");
		}

		/// <summary>
		/// Maps the selected combo text to the enum; no selection or unknown text falls back to
		/// Title.
		/// </summary>
		private SearchBy GetSearchBy() {
			object o = this.cboSearchBy.SelectedItem;
			if (o != null) {
				switch(o.ToString()) {
					case "Title":
						return SearchBy.Title;
					case "Description":
						return SearchBy.Description;
					default:
						return SearchBy.Title;
				} // end switch
			} // end if
			else {
				return SearchBy.Title;
			} // end else
		}

		/// <summary>
		/// Same mapping pattern as GetSearchBy; the fallback is AllWords.
		/// </summary>
		private SearchUsing GetSearchUsing() {
			object o = this.cboSearchUsing.SelectedItem;
			if (o != null) {
				switch(o.ToString()) {
					case "All of the words entered":
						return SearchUsing.AllWords;
					case "Any of the words entered":
						return SearchUsing.AnyWord;
					case "The exact phrase entered":
						return SearchUsing.ExactPhrase;
					default:
						return SearchUsing.AllWords;
				} // end switch
			} // end if
			else {
				return SearchUsing.AllWords;
			} // end else
		}

		/// <summary>
		/// Collects the checked languages in list order, converts each to its stored form, joins
		/// them with commas, trims the trailing comma and splits again. Example: checking C# and
		/// SQL yields a two-element array. With nothing checked, the zero-length array makes
		/// SearchForSnippets stop.
		/// </summary>
		private string [] GetSearchLanguages() {
			string [] arrLanguages = new string[] {};
			string strLanguages = string.Empty;
			if (this.chkLanguageList.CheckedItems.Count > 0) {
				for (int k = 0; k < this.chkLanguageList.Items.Count; k++) {
					if (this.chkLanguageList.GetItemChecked(k))
						strLanguages += Utils.ConvertLanguageToDB(this.chkLanguageList.Items[k].ToString()) + ",";
				} // end for k
				strLanguages = strLanguages.TrimEnd(",".ToCharArray());
				arrLanguages = strLanguages.Split(",".ToCharArray());
			} // end if
			return arrLanguages;
		}

		private void grdSnippets_DoubleClick(object sender, System.EventArgs e) {
			// Cursor.Position is in screen coordinates, so it is converted to grid coordinates
			// before hit-testing.
			Point pt = this.grdSnippets.PointToClient(Cursor.Position);
			DataGrid.HitTestInfo hittest = grdSnippets.HitTest(pt);
			if (hittest.Type == DataGrid.HitTestType.RowHeader || hittest.Type == DataGrid.HitTestType.Cell) {
				// The row comes from CurrentCell, which grdSnippets_MouseUp sets on a cell click,
				// and column 0 holds SnippetId.
				int rowNumber = grdSnippets.CurrentCell.RowNumber;
				string snippetId = grdSnippets[rowNumber, 0].ToString();
				ViewEditSnippetForm form = new ViewEditSnippetForm(snippetId);
				form.Show();
			}
		}

		/// <summary>
		/// The menu is rebuilt on every right-click. Only a row header adds the delete item;
		/// anywhere else the menu stays empty.
		/// </summary>
		private void grdSnippets_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (e.Button == System.Windows.Forms.MouseButtons.Right) {
				this.ctxGrid.MenuItems.Clear();
				this.m_rightClickPoint = Cursor.Position;
				Point pt = this.grdSnippets.PointToClient(Cursor.Position);
				DataGrid.HitTestInfo hittest = grdSnippets.HitTest(pt);
				if (hittest.Type == DataGrid.HitTestType.RowHeader)
					this.ctxGrid.MenuItems.Add(new MenuItem("Delete this snippet", new EventHandler(OnDeleteSnippet)));
			}
		}

		/// <summary>
		/// Makes a left or right click on a cell set the current cell and highlight the whole row,
		/// so the double-click handler opens the clicked row.
		/// </summary>
		private void grdSnippets_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			System.Drawing.Point pt = new Point(e.X, e.Y);
			DataGrid.HitTestInfo hittest = grdSnippets.HitTest(pt);
			if (hittest.Type == DataGrid.HitTestType.Cell) {
				grdSnippets.CurrentCell = new DataGridCell(hittest.Row, hittest.Column);
				grdSnippets.Select(hittest.Row);
			} 
		}
		
		/// <summary>
		/// Hit-tests the position saved on right-click, not the current cursor, so the row acted on
		/// is the one that was clicked. Deletion proceeds only if the row's UserId (column 16)
		/// equals the registry UserId and the user confirms; afterwards LoadGrid refetches so the
		/// deleted row disappears.
		/// </summary>
		private void OnDeleteSnippet(object sender, EventArgs e) {
			Point pt = this.grdSnippets.PointToClient(this.m_rightClickPoint);
			DataGrid.HitTestInfo hittest = grdSnippets.HitTest(pt);
			if (hittest.Type == DataGrid.HitTestType.RowHeader) {
				int rowNumber = hittest.Row;
				string snippetId = grdSnippets[rowNumber, 0].ToString();
				string snippetTitle = grdSnippets[rowNumber, 1].ToString();
				string userId = grdSnippets[rowNumber, 16].ToString();
				string currentUserId = Utils.GetRegistryValue("UserId") as string;
				if (userId == currentUserId) {
					string promptMsg = string.Format("Delete snippet '{0}' from CodeKeep?", snippetTitle);
					DialogResult response = MessageBox.Show(promptMsg, MSGBOX_TITLE, MessageBoxButtons.YesNo);
					if (response == DialogResult.Yes) {
						try {
							this.Cursor = Cursors.WaitCursor;
							CodeKeepService ws = new CodeKeepService();
							ws.Proxy = Utils.GetWebServiceProxy();
							ws.Timeout = 30000;
							ws.DeleteSnippet(snippetId);
							LoadGrid();
							this.Cursor = Cursors.Default;
							promptMsg = string.Format("Snippet '{0}' has been deleted from CodeKeep.", snippetTitle);
							MessageBox.Show(promptMsg, MSGBOX_TITLE);
						}
						catch (Exception ex) {
							ExceptionManager.Publish(ex);
							this.Cursor = Cursors.Default;
							MessageBox.Show(ex.Message, MSGBOX_TITLE);
						}
					}
				}
				else {
					MessageBox.Show("You are not authorized to delete the selected snippet.", MSGBOX_TITLE);
				}
			}
		}

		/// <summary>
		/// While All Languages is checked, the list is fully checked and disabled so single items
		/// cannot be unchecked. Unchecking it clears every item.
		/// </summary>
		private void chkAllLanguages_CheckedChanged(object sender, System.EventArgs e) {
			if (this.chkAllLanguages.Checked) {
				this.SelectAllCheckedListBoxItems(this.chkLanguageList);
				this.chkLanguageList.Enabled = false;
			} // end if
			else {
				this.DeselectAllCheckedListBoxItems(this.chkLanguageList);
				this.chkLanguageList.Enabled = true;
			} // end else
		}

		private void SelectAllCheckedListBoxItems(CheckedListBox checklist) {
			for (int k = 0; k < checklist.Items.Count; k++)
				checklist.SetItemChecked(k, true);
		}

		private void DeselectAllCheckedListBoxItems(CheckedListBox checklist) {
			for (int k = 0; k < checklist.Items.Count; k++)
				checklist.SetItemChecked(k, false);
		}

		private void SearchForm_Load(object sender, System.EventArgs e) {
			// Binds an empty DataTable so the cast in LoadGrid succeeds on the first search.
			grdSnippets.SetDataBinding(new DataTable(), "");
			// Both combos are DropDownList, so setting Text selects the matching item, which
			// GetSearchBy and GetSearchUsing read.
			this.cboSearchBy.Text = "Title";
			this.cboSearchUsing.Text = "All of the words entered";
		}

		private void txtSearchFor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			// Enter runs the same path as the Go button.
			if (e.KeyCode == Keys.Return)
				LoadGrid();
		}

	}
}
