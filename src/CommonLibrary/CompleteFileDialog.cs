/*
 * Implements a modal picker for files or folders. It lists the current directory in an owner-drawn
 * list, completes names as they are typed, and turns OK, Enter or a double-click into either
 * navigation or a result. The listing shows a ".." entry, then sorted subdirectories, then the
 * files matching the selected filter's masks. Several handlers share currentPath, selectedFileName
 * and three flags: initing, editorModified and ignoreDoubleClick. The flags stop the code's own
 * text and selection changes from re-entering those handlers. ShowDialog fills the list before the
 * form opens, so Filter, FileName and the mode properties should be set before it is called.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace SolriLia.CommonLibrary
{
	public class CompleteFileDialog : Form
	{
		#region EventHandlers

		/// <summary>
		/// Backing delegate, raised by OnFileSelectionChanged after the preview control has been
		/// notified.
		/// </summary>
		private EventHandler fileSelectionChanged;
		public event EventHandler FileSelectionChanged
		{
			// Synchronized makes the accessor lock on the dialog instance, so concurrent
			// subscriptions cannot overwrite each other.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				fileSelectionChanged += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				fileSelectionChanged -= value;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// The constructor replaces this with the root separator when the directory does not exist.
		/// </summary>
		private string currentPath = @"\My Documents";
        public string CurrentPath
		{
			get
			{
				return currentPath;
			}
			set
			{
				// A path that does not exist, null included, is silently ignored; the invalidate
				// makes filePathLabel_Paint redraw the new path.
				if (System.IO.Directory.Exists(value))
				{
					currentPath = value;
					filePathLabel.Invalidate();
				}
			}
		}

		private bool saveAsDialog = false;
		public bool SaveAsDialog
		{
			get
			{
				return saveAsDialog;
			}
			set
			{
				saveAsDialog = value;
				if (saveAsDialog)
					filterLabel.Text = "Save as type";
				else
					filterLabel.Text = "Files of type";
			}
		}

		public int FilterIndex
		{
			get
			{
				// One-based, like the standard file dialogs: an empty combo reports 0, and setting
				// 0 clears the selection; a changed index re-reads the listing through
				// filterComboBox_SelectedIndexChanged.
				return filterComboBox.SelectedIndex + 1;
			}
			set
			{
				filterComboBox.SelectedIndex = value - 1;
			}
		}

		/// <summary>
		/// One combo entry; ToString supplies the text the combo box displays.
		/// </summary>
		struct FilterItem
		{
			public string Description;
			public string[] FilterMasks;

			public FilterItem(string description, string[] filterMasks)
			{
				Description = description;
				FilterMasks = filterMasks;
			}

			public override string ToString()
			{
				return Description;
			}
		}


		private bool folderChooseMode = false;
		public bool FolderChooseMode
		{
			get
			{
				return folderChooseMode;
			}
			set
			{
				folderChooseMode = value;
				// Only the filter controls are hidden here; ReadContent passes this flag so that
				// only subdirectories are listed.
				filterLabel.Visible = !folderChooseMode;
				filterComboBox.Visible = !folderChooseMode;
			}
		}

		private IPreviewControl previewControl = null;
		public IPreviewControl PreviewControl
		{
			get
			{
				return previewControl;
			}
			set
			{
				// The old control is undocked before the reference is replaced; null hides the
				// preview checkbox and panel.
				if (previewControl != null)
					previewControl.UndockFromDialog();
				previewControl = value;
				if (previewControl == null)
				{
					this.previewCheckBox.Visible = false;
					this.previewAndOptionsPanel.Visible = false;
				}
				else
				{
					this.previewAndOptionsPanel.Visible = true;
					this.previewControl.DockToDialog(this.previewAndOptionsPanel, this);
					this.previewCheckBox.Visible = true;
					this.previewControl.Visible = true;
					this.previewCheckBox.Checked = true;
				}
			}
		}

		private string selectedFileName;
		public string FileName
		{
			get
			{
				return selectedFileName;
			}
			set
			{
				// Example: "\Docs\a.txt" sets CurrentPath to "\Docs" (if it exists) and the box to
				// "a.txt"; editorModified keeps that name through ReadContent in a save dialog,
				// and initing stops TextChanged from autocompleting it.
				this.selectedFileName = value;
				this.CurrentPath = System.IO.Path.GetDirectoryName(selectedFileName);
				this.editorModified = true;
				this.initing = true;
				this.fileNameTextBox.Text = System.IO.Path.GetFileName(selectedFileName);
				this.initing = false;
			}
		}

		bool overwritePrompt = true;
		public bool OverwritePrompt
		{
			get
			{
				return overwritePrompt;
			}
			set
			{
				overwritePrompt = value;
			}
		}

		/// <summary>
		/// Same format as SetFilter: "description|mask;mask|description|mask".
		/// </summary>
		public string Filter
		{
			get
			{
				return GetFilter();
			}
			set
			{
				this.SetFilter(value);
			}
		}

		public string InitialDirectory
		{
			get
			{
				return currentPath;
			}
			set
			{
				this.CurrentPath = value;
			}
		}
	
		#endregion

		#region Variables

		/// <summary>
		/// Box text after the previous TextChanged; completion runs only when the new text extends
		/// it, that is, after a character was added at the end.
		/// </summary>
		string oldFileName = "";
		/// <summary>
		/// Set while the code itself changes the text box or list selection, so their change
		/// handlers return at once.
		/// </summary>
		bool initing = false;
		/// <summary>
		/// Set when a click has already navigated, so the DoubleClick that follows does not act on
		/// the new listing.
		/// </summary>
		bool ignoreDoubleClick = false;

		/// <summary>
		/// True once the name was typed or set through FileName; in a save dialog ReadContent then
		/// keeps the text across navigation.
		/// </summary>
		bool editorModified = false;

		#endregion

		#region API

		public void SetFilter(string filter)
		{
			// Example: "Text|*.txt|All|*.txt;*.log" gives two entries, "Text" with one mask and
			// "All" with two.
			String[] filters = filter.Split(new char[] { '|' });

			Trace.Assert(filters.Length % 2 == 0, "Filter must contains even number of elements (description|mask|description1|mask1...)");

			filterComboBox.Items.Clear();
			for (int i = 0; i < filters.Length; i += 2)
			{
                String[] filterSplitted = filters[i + 1].Split(new char[] { ';' });
				Trace.Assert(filterSplitted.Length > 0,"You need to pass non-empty filter pattern, to select all files pass *.*");

				filterComboBox.Items.Add(new FilterItem(filters[i], filterSplitted));
			}
			// Clear left no selection, so this change fires the combo's handler, which re-reads
			// the listing.
			filterComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Rebuilds the string from the combo entries, joining masks with ';' and pairs with '|',
		/// so it mirrors what SetFilter read.
		/// </summary>
		public String GetFilter()
		{
			string filterString = "";

			foreach (FilterItem item in filterComboBox.Items)
			{
				string masks = "";
				foreach (string mask in item.FilterMasks)
				{
					if (masks != "")
						masks += ";";
					masks += mask;
				}
				if (filterString != "")
					filterString += "|";
				filterString += item.Description + "|" + masks;
			}

			return filterString;
		}

		#endregion

		public CompleteFileDialog()
		{			
			InitializeComponent();
            // Example: 240 pixels at 96 dpi gives 240*6/96 = 15, below 20, so the panel is hidden;
            // 480 pixels gives 30 and it stays. A later PreviewControl assignment shows the panel
            // again.
            Graphics g = this.CreateGraphics();
            int resx = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            int dpix = (int)g.DpiX;
            g.Dispose();
            if (resx * 6 / dpix < 20)
                this.previewAndOptionsPanel.Visible = false;
            DirectoryInfo di = new DirectoryInfo(this.InitialDirectory);// !!!! path needs to be correct in advance, there is no checking for "/"
            if (!di.Exists)
                this.InitialDirectory = new String(System.IO.Path.DirectorySeparatorChar, 1);
            
		}

        /// <summary>
        /// Culture-aware, case-sensitive comparison shared by the listing sort and directory
        /// completion.
        /// </summary>
        private static int CompareDirectories(DirectoryInfo di1, DirectoryInfo di2)
        {
            return string.Compare(di1.Name, di2.Name);
        }

        private static int CompareFiles(FileInfo fi1, FileInfo fi2)
        {
            return string.Compare(fi1.Name, fi2.Name);
        }

        private static List<FileInfo> GetFilesInDirectory(DirectoryInfo di, string[] extensions)
        {
            List<FileInfo> fiList = new List<FileInfo>();
            // Without a filter every file is listed.
            foreach (string extension in extensions ?? new string[] { "*" })
            {
                fiList.AddRange(di.GetFiles(extension));
            }
            // Results of all masks are gathered first and then sorted as one list by name.
            fiList.Sort(new Comparison<FileInfo>(CompareFiles));
            return fiList;
        }

		private void ReadContent()
		{
			ReadContent(null);
		}

		/// <summary>
		/// childDirectory names the entry to preselect, used after going up so the folder just left
		/// is highlighted.
		/// </summary>
		private void ReadContent(string childDirectory)
		{
            CompleteFileDialog.ReadDirectoryContent(CurrentPath, this.filesListView, true, this.FolderChooseMode, childDirectory, this.filterComboBox.SelectedItem == null ? null : ((FilterItem)(this.filterComboBox.SelectedItem)).FilterMasks);
            // The name box is cleared unless this is a save dialog holding a typed name.
            if (!editorModified || !saveAsDialog)
			{
				initing = true;
				fileNameTextBox.Text = "";
				editorModified = false;
				initing = false;
			}
			// With nothing selected, listeners are told the selection is empty; selectedFileName
			// becomes "" here, not null.
			if (this.filesListView.SelectedIndex == -1)
			{
				this.selectedFileName = "";
				OnFileSelectionChanged();
			}

		}

        /// <summary>
        /// Fills any OwnerDrawnListBox. Kinds are kept in ImageIndex: 0 for a directory, 1 for a
        /// file, 2 for the ".." entry. In subdirectoriesOnly mode no files are read.
        /// </summary>
        public static void ReadDirectoryContent(string directory, OwnerDrawnListBox filesListView, bool addUp, bool subdirectoriesOnly, string childDirectory, string[] filterMasks)
        {
            filesListView.Items.Clear();
            filesListView.SelectedIndex = -1;
            if (addUp)
            {
                FileItem upDirectory = new FileItem("..", 0, 2);
                filesListView.Items.Add(upDirectory);
            }
            DirectoryInfo di = new DirectoryInfo(directory);
            DirectoryInfo[] directories = di.GetDirectories();

            Array.Sort<DirectoryInfo>(directories, new Comparison<DirectoryInfo>(CompleteFileDialog.CompareDirectories));
            foreach (DirectoryInfo directoryItem in directories)
            {
                FileItem newItem = new FileItem(directoryItem.Name, 0, 0);
                filesListView.Items.Add(newItem);
                if (newItem.FileName == childDirectory)
                    filesListView.SelectedItem = newItem;
            }
            if (!subdirectoriesOnly)
            {
                List<FileInfo> fileList = GetFilesInDirectory(di, filterMasks);
                foreach (FileInfo fileInfoItem in fileList)
                {
                    FileItem newItem = new FileItem(fileInfoItem.Name, fileInfoItem.Length, 1);
                    filesListView.Items.Add(newItem);
                }
            }
            filesListView.UpdateItems();
            // Scrolls to the preselected child directory, or to the top.
            filesListView.EnsureVisible(filesListView.SelectedIndex == -1 ? 0 : filesListView.SelectedIndex);
            filesListView.Refresh();
        }

		/// <summary>
		/// Declared with new, so only a call through a CompleteFileDialog reference runs
		/// ReadContent; a call through a Form reference opens the form with an empty list.
		/// </summary>
		public new System.Windows.Forms.DialogResult ShowDialog() 
		{
			this.ReadContent();

			return base.ShowDialog();
		}

		protected void OnFileSelectionChanged()
		{
			// The preview is updated only while it and its panel are visible.
			if (previewControl != null && previewControl.Visible && this.previewAndOptionsPanel.Visible)
				previewControl.SelectedFileChanged();
            if (fileSelectionChanged != null)
            {
                fileSelectionChanged(this, EventArgs.Empty);
            }
		}

		private void filesListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (initing)
				return;
			if (filesListView.SelectedItem == null)
			{
				this.selectedFileName = null;
				OnFileSelectionChanged();
				return;
			}
			// In folder mode any entry, ".." included, becomes the selection; in file mode only
			// files do, and a directory or ".." clears it.
			if (this.FolderChooseMode || ((FileItem)(filesListView.SelectedItem)).ImageIndex == 1) 
			{
				initing = true;
				// initing keeps this assignment from triggering autocompletion, and editorModified
				// is reset because the name came from the list.
				fileNameTextBox.Text = ((FileItem)filesListView.SelectedItem).FileName;
				editorModified = false;
				initing = false;

				this.selectedFileName = System.IO.Path.Combine(this.CurrentPath, ((FileItem)filesListView.SelectedItem).FileName);
				OnFileSelectionChanged();
			}
			else
			{
				this.selectedFileName = null;
				OnFileSelectionChanged();
			}
		}

		private void toParentDirectory()
		{
			// At the root there is no parent, so the same directory is re-read. Example:
			// "\Docs\Sub" becomes "\Docs", and "Sub" is preselected.
			DirectoryInfo di = new DirectoryInfo(CurrentPath);
			if (di.Parent != null)
			{
				CurrentPath = di.Parent.FullName;
			}
			ReadContent(di.Name);
		}

		private void upButton_Click(object sender, System.EventArgs e)
		{
			toParentDirectory();
		}

		private void filterComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ReadContent();
		}

		private void fileNameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (initing)
				return;
			editorModified = true;
			string newFileName = fileNameTextBox.Text;
			// A bare name is completed against the list entries; a name containing a separator is
			// completed against the file system.
			if (fileNameTextBox.Text.IndexOf(Path.DirectorySeparatorChar) == -1)
			{
				FileItem match = null;
				foreach (FileItem item in filesListView.Items)
				{
					// The loop keeps the last matching entry, so a file wins over a directory with
					// the same prefix.
					if (item.FileName.StartsWith(fileNameTextBox.Text, StringComparison.CurrentCultureIgnoreCase))
					{
						match = item;
					}
				}
				if (match != null)
				{
					// initing covers both the selection change and the Text assignment below,
					// which fire this and the list's handlers again.
					initing = true;
					filesListView.SelectedItem = match;
					this.selectedFileName = null;
					OnFileSelectionChanged();
					filesListView.EnsureVisible(filesListView.SelectedIndex);
					filesListView.Refresh();									 
					// Example: old "r", text "re" with the caret at the end, match "report.doc":
					// "port.doc" is appended and selected from index 2, so the next keystroke
					// replaces it. After a deletion the text no longer extends oldFileName, and
					// nothing is appended.
					if (fileNameTextBox.SelectionStart == fileNameTextBox.Text.Length && fileNameTextBox.Text.StartsWith(oldFileName) && fileNameTextBox.Text != oldFileName)
					{
						int selectionStart = fileNameTextBox.SelectionStart;
						string appendString = match.FileName.Substring(selectionStart);
						fileNameTextBox.Text += appendString;
						fileNameTextBox.SelectionStart = selectionStart;
						fileNameTextBox.SelectionLength = appendString.Length;
					}
					initing = false;
				}
			}
			else
			{
                if (fileNameTextBox.SelectionStart == fileNameTextBox.Text.Length && fileNameTextBox.Text.StartsWith(oldFileName) && fileNameTextBox.Text != oldFileName)
                {
                    // Combine returns the typed text unchanged when it is rooted, so absolute
                    // paths also complete.
                    string candidate = Path.Combine(CurrentPath, this.fileNameTextBox.Text);
                    string directory = Path.GetDirectoryName(candidate);
                    string fileName = Path.GetFileName(candidate);
                    DirectoryInfo di = null;
                    try
                    {
                        // An invalid directory string throws here; the result is treated as no
                        // directory and nothing is completed.
                        di = new DirectoryInfo(directory);
                    }
                    catch
                    {
                        di = null;
                    }
                    if (di != null && di.Exists)
                    {
                        bool match = false;
                        if (!this.FolderChooseMode)
                        {
                            List<FileInfo> fileList = GetFilesInDirectory(di, this.filterComboBox.SelectedItem == null ? null : ((FilterItem)(this.filterComboBox.SelectedItem)).FilterMasks);
                            // As above, only a file whose name starts with the typed part completes it.
                            fileList.RemoveAll(delegate(FileInfo file) { return !file.Name.StartsWith(fileName, StringComparison.CurrentCultureIgnoreCase); });
                            if (fileList.Count > 0)
                            {
                                int selectionStart = fileNameTextBox.SelectionStart;
                                // The filtered list is sorted, so the first file whose name starts
                                // with the typed part completes it; directories are tried only
                                // when no file matched.
                                string appendString = fileList[0].Name.Substring(fileName.Length);
                                fileNameTextBox.Text += appendString;
                                fileNameTextBox.SelectionStart = selectionStart;
                                fileNameTextBox.SelectionLength = appendString.Length;
                                match = true;
                            }
                        }
                        if (!match)
                        {
                            // The pattern match here follows the file system's own rules, so it
                            // may not ignore case the way the file search above does.
                            DirectoryInfo[] dirList = di.GetDirectories(fileName + "*");
                            if (dirList.Length > 0)
                            {
                                Array.Sort<DirectoryInfo>(dirList, new Comparison<DirectoryInfo>(CompareDirectories));
                                int selectionStart = fileNameTextBox.SelectionStart;
                                string appendString = dirList[0].Name.Substring(fileName.Length);
                                fileNameTextBox.Text += appendString;
                                fileNameTextBox.SelectionStart = selectionStart;
                                fileNameTextBox.SelectionLength = appendString.Length;
                            }
                        }
                    }
                }
			}
			// Records the raw typed text, not the completed text, so the next typed character
			// again counts as an extension.
			oldFileName = newFileName;
		}

		private void fileNameTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter acts as OK; Handled keeps the return character out of the text box.
			if (e.KeyChar == '\r')
			{
				this.okMenuItem_Click(sender, EventArgs.Empty);
				e.Handled = true;
			}

		}

		/// <summary>
		/// Assigning DialogResult closes the modal form; returning early keeps it open. Open
		/// dialogs skip all three prompts.
		/// </summary>
		private void ReturnResult(string result, bool newFile)
		{
			// Assigned before any prompt, so a cancelled prompt still leaves FileName pointing at
			// the rejected path.
			selectedFileName = result;
			if (saveAsDialog && newFile == true && folderChooseMode == true)
			{
				if (MessageBox.Show("Folder " + result + " does not exists. Create?", "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.OK)
				{
					return;
				}
				Directory.CreateDirectory(result);
			}
			else if (saveAsDialog && newFile == true && filterComboBox.SelectedItem != null)
			{
				bool ext = false;
				foreach (string mask in ((FilterItem)filterComboBox.SelectedItem).FilterMasks)
				{
					// Example: "*.txt" gives "txt", and "notes.TXT" is accepted because case is
					// ignored; "*.*" gives "*", which accepts any name.
					string extM = mask.Replace("*.", "");
					if (extM == "*")
					{
						ext = true;
						break;
					}
					if (selectedFileName.EndsWith("." + extM, StringComparison.CurrentCultureIgnoreCase))
					{
						ext = true;
						break;
					}

				}

				if (!ext)
				{
					// A name matching none of the masks gets the first mask's extension: with
					// "*.txt", "notes" becomes "notes.txt".
					string extM = ((FilterItem)filterComboBox.SelectedItem).FilterMasks[0].Replace("*.", "");
					selectedFileName = selectedFileName + "." + extM;
				}
			}
			else if (saveAsDialog && newFile == false && overwritePrompt == true)
			{
				string type = "";
				if (this.FolderChooseMode)
					type = "folder";
				else
					type = "file";
				// Reached when an existing entry was chosen in a save dialog; OK confirms the
				// overwrite, any other answer keeps the dialog open.
				if (MessageBox.Show("Overwrite " + type + " " + result + "?", "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.OK)
				{
					return;
				}
			}

			DialogResult = DialogResult.OK;
		}

		private void okMenuItem_Click(object sender, System.EventArgs e)
		{
			// A bare name is resolved against the current listing; a name with a separator is
			// resolved against the file system.
			if (fileNameTextBox.Text.IndexOf(System.IO.Path.DirectorySeparatorChar) == -1)
			{
				FileItem equal = null;
				foreach (FileItem item in filesListView.Items)
				{
					// Matching ignores case; if several entries match, the last one wins.
					if (item.FileName.Equals(fileNameTextBox.Text, StringComparison.CurrentCultureIgnoreCase))
					{
						equal = item;
					}
				}
				if (equal != null)
				{
					if (equal.ImageIndex == 0 && this.FolderChooseMode == false)
					{
						CurrentPath = System.IO.Path.Combine(CurrentPath, equal.FileName);
						ReadContent();
						return;
					}
					else if (equal.ImageIndex == 2) //go up
					{
						toParentDirectory();
						return;
					}
					else
					{
						ReturnResult(System.IO.Path.Combine(CurrentPath, fileNameTextBox.Text), false);
						return;
					}
				}
				// An unknown bare name becomes a new-file result only in a save dialog; an open
				// dialog ignores it.
				if (saveAsDialog)
				{
					ReturnResult(System.IO.Path.Combine(CurrentPath, fileNameTextBox.Text), true);
					return;
				}
			}
			else
			{
				string path = System.IO.Path.Combine(this.currentPath, this.fileNameTextBox.Text);

				bool exit = false;
				if (!FolderChooseMode)
				{
					FileInfo fi = new FileInfo(path);
					if (fi.Exists)
					{
						// GetFullPath resolves relative parts such as "..\" in the typed path
						// before it is returned.
						this.ReturnResult(System.IO.Path.GetFullPath(fi.FullName), false);
						exit = true;
					}
				}

				if (!exit)
				{
					DirectoryInfo di = new DirectoryInfo(path);
					if (di.Exists)
					{
						if(folderChooseMode)
						{
							this.ReturnResult(System.IO.Path.GetFullPath(di.FullName), false);
							return;
						}
						// In file mode an existing directory is opened instead of being returned.
						this.CurrentPath = System.IO.Path.GetFullPath(di.FullName);
						ReadContent();
					}
					else
					{
						if (this.saveAsDialog)
							this.ReturnResult(path, true);
					}
				}
			}
		}

		/// <summary>
		/// One list row; ImageIndex holds the kind that ReadDirectoryContent assigned.
		/// </summary>
		public class FileItem
		{
			public string FileName;
			public long Size;
			public int ImageIndex;
			public FileItem(string fileName, long size, int imageIndex)
			{
				FileName = fileName;
				Size = size;
				ImageIndex = imageIndex;
			}
		}


		void filesListView_DrawItem(Graphics gs, object obj, int index, int x, int y, bool selected)
		{
			FileItem item = (FileItem)obj;
			
			Image im = null;

			// Only directories get an icon, and the name is clipped at the left edge of the size
			// column.
			if (item.ImageIndex == 0)
				im = this.ImageList.Images[item.ImageIndex];

			this.filesListView.DrawBitmapAndText(gs, im, item.FileName, x, y, selected, 1, Color.White, this.filesListView.ForeColor, this.sizeHeader.Left - this.filesListView.Left - 1);
			
			if (item.ImageIndex == 1)
			{
				string sizeString = "";
				// Below 10000 bytes the size is shown as is; below 10000000 in whole kilobytes, so
				// 20480 shows "20k"; above that in whole megabytes, so 15000000 shows "14M".
				if (item.Size < 10000)
					sizeString = item.Size.ToString();
				else if (item.Size < 10000000)
				{
					long kb = item.Size / 1024;
					sizeString = kb.ToString() + "k";
				}
				else
					sizeString = (item.Size / (1024 * 1024)).ToString() + "M";
				this.filesListView.DrawBitmapAndText(gs, null, sizeString, this.sizeHeader.Left - this.filesListView.Left, y, selected, 1, Color.White);
			}
		}


		protected override void ScaleControl(SizeF factor, BoundsSpecified specified) 
		{ 
			// The icons and row height are scaled by the same factor as the controls; for example,
			// a factor of 2 turns the row height of 17 into 34.
			ImageList.ImageSize = new Size((int)(ImageList.ImageSize.Width * factor.Width), (int)(ImageList.ImageSize.Height * factor.Height));
			this.filesListView.ItemHeight = (int)(this.filesListView.ItemHeight * factor.Height);

			base.ScaleControl(factor, specified); 
		}

		private void filePathLabel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The current path is passed through Utility.CutDownStringToFitWidth with the panel's
			// client width.
			string s = Utility.CutDownStringToFitWidth(CurrentPath, e.Graphics, this.label1.Font, this.filePathLabel.ClientSize.Width);
			using (SolidBrush brush = new SolidBrush(this.label1.ForeColor))
			{
				e.Graphics.DrawString(s, this.Font, brush, 1, 1);
			}
		}

		private void filesListView_Click(object sender, System.EventArgs e)
		{
			// Cleared on each click, so only a click that navigates suppresses the following
			// DoubleClick.
			this.ignoreDoubleClick = false;
			if (this.filesListView.SelectedItem == null)
				return;
			if (initing)
				return;
			// In file mode a single click opens a directory; in folder mode it only selects, and a
			// double-click opens it.
			if (((FileItem)(this.filesListView.SelectedItem)).ImageIndex == 0 && this.folderChooseMode == false)
			{
				CurrentPath = System.IO.Path.Combine(CurrentPath, ((FileItem)(this.filesListView.SelectedItem)).FileName);
				ReadContent();
				this.ignoreDoubleClick = true;
			}
			else if (((FileItem)(this.filesListView.SelectedItem)).ImageIndex == 2) //go up
			{
				toParentDirectory();
				this.ignoreDoubleClick = true;

			}
			else
			{
				// A file's path is set here only if SelectedIndexChanged left it null.
				if (this.selectedFileName == null)
				{
					this.selectedFileName = System.IO.Path.Combine(this.CurrentPath, ((FileItem)this.filesListView.SelectedItem).FileName);
					OnFileSelectionChanged();

				}
			}
		}

		private void filesListView_DoubleClick(object sender, System.EventArgs e)
		{
            if (this.ignoreDoubleClick)
            {
                this.ignoreDoubleClick = false;
                return;
            }

            // Folder mode only: a double-click opens the directory; every other case is treated as
            // OK on the current text.
            if (this.filesListView.SelectedItem != null && ((FileItem)(this.filesListView.SelectedItem)).ImageIndex == 0 && this.folderChooseMode == true)
            {
                CurrentPath = System.IO.Path.Combine(CurrentPath, ((FileItem)(this.filesListView.SelectedItem)).FileName);
                ReadContent();
                this.ignoreDoubleClick = true;
            }
            else
            {
                this.okMenuItem_Click(sender, e);
            }
		}

		private void previewCheckBox_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Toggles only the control's visibility; OnFileSelectionChanged skips a hidden
			// preview.
			if (this.previewControl != null)
				previewControl.Visible = previewCheckBox.Checked;
		}

		private void cancelMenuItem_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		#region dispose

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox fileNameTextBox;
		private System.Windows.Forms.Label filterLabel;
		private System.Windows.Forms.ComboBox filterComboBox;
		private System.Windows.Forms.Panel previewAndOptionsPanel;
		private System.Windows.Forms.MenuItem okMenuItem;
		private System.Windows.Forms.MenuItem cancelMenuItem;
		private System.Windows.Forms.Button upButton;
		private SolriLia.CommonLibrary.OwnerDrawnListBox filesListView;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label sizeHeader;
		private System.Windows.Forms.Panel filePathLabel;
		private System.Windows.Forms.CheckBox previewCheckBox;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		public System.Windows.Forms.ImageList ImageList;

		/// <summary>
		/// Builds the controls and wires up the handlers: the list fills the space left by the top
		/// input panel and the right panel, which holds the preview checkbox and the preview host
		/// panel.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompleteFileDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.okMenuItem = new System.Windows.Forms.MenuItem();
            this.cancelMenuItem = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.filterLabel = new System.Windows.Forms.Label();
            this.filterComboBox = new System.Windows.Forms.ComboBox();
            this.previewAndOptionsPanel = new System.Windows.Forms.Panel();
            this.ImageList = new System.Windows.Forms.ImageList();
            this.upButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.sizeHeader = new System.Windows.Forms.Label();
            this.filesListView = new SolriLia.CommonLibrary.OwnerDrawnListBox();
            this.filePathLabel = new System.Windows.Forms.Panel();
            this.previewCheckBox = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.okMenuItem);
            this.mainMenu1.MenuItems.Add(this.cancelMenuItem);
            // 
            // okMenuItem
            // 
            this.okMenuItem.Text = "OK";
            this.okMenuItem.Click += new System.EventHandler(this.okMenuItem_Click);
            // 
            // cancelMenuItem
            // 
            this.cancelMenuItem.Text = "Cancel";
            this.cancelMenuItem.Click += new System.EventHandler(this.cancelMenuItem_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 20);
            this.label1.Text = "File name";
            // 
            // fileNameTextBox
            // 
            this.fileNameTextBox.Location = new System.Drawing.Point(63, 0);
            this.fileNameTextBox.Name = "fileNameTextBox";
            this.fileNameTextBox.Size = new System.Drawing.Size(137, 21);
            this.fileNameTextBox.TabIndex = 1;
            this.fileNameTextBox.TextChanged += new System.EventHandler(this.fileNameTextBox_TextChanged);
            this.fileNameTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.fileNameTextBox_KeyPress);
            // 
            // filterLabel
            // 
            this.filterLabel.Location = new System.Drawing.Point(0, 22);
            this.filterLabel.Name = "filterLabel";
            this.filterLabel.Size = new System.Drawing.Size(75, 20);
            this.filterLabel.Text = "Save as type";
            // 
            // filterComboBox
            // 
            this.filterComboBox.Location = new System.Drawing.Point(81, 22);
            this.filterComboBox.Name = "filterComboBox";
            this.filterComboBox.Size = new System.Drawing.Size(116, 22);
            this.filterComboBox.TabIndex = 4;
            this.filterComboBox.SelectedIndexChanged += new System.EventHandler(this.filterComboBox_SelectedIndexChanged);
            // 
            // previewAndOptionsPanel
            // 
            this.previewAndOptionsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewAndOptionsPanel.Location = new System.Drawing.Point(0, 17);
            this.previewAndOptionsPanel.Name = "previewAndOptionsPanel";
            this.previewAndOptionsPanel.Size = new System.Drawing.Size(120, 179);
            this.previewAndOptionsPanel.Visible = false;
            // 
            // ImageList
            // 
            this.ImageList.Images.Clear();
            this.ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            // 
            // upButton
            // 
            this.upButton.Location = new System.Drawing.Point(176, 44);
            this.upButton.Name = "upButton";
            this.upButton.Size = new System.Drawing.Size(20, 17);
            this.upButton.TabIndex = 12;
            this.upButton.Text = "..";
            this.upButton.Click += new System.EventHandler(this.upButton_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Control;
            this.label2.Location = new System.Drawing.Point(3, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(149, 18);
            this.label2.Text = "File name";
            // 
            // sizeHeader
            // 
            this.sizeHeader.BackColor = System.Drawing.SystemColors.Control;
            this.sizeHeader.Location = new System.Drawing.Point(153, 65);
            this.sizeHeader.Name = "sizeHeader";
            this.sizeHeader.Size = new System.Drawing.Size(44, 18);
            this.sizeHeader.Text = "Size";
            // 
            // filesListView
            // 
            this.filesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filesListView.HighlightBackColor = System.Drawing.SystemColors.Highlight;
            this.filesListView.HighlightForeColor = System.Drawing.SystemColors.HighlightText;
            this.filesListView.ItemHeight = 17;
            this.filesListView.Location = new System.Drawing.Point(0, 84);
            this.filesListView.Name = "filesListView";
            this.filesListView.SelectedIndex = -1;
            this.filesListView.SelectedItem = null;
            this.filesListView.Size = new System.Drawing.Size(200, 112);
            this.filesListView.TabIndex = 17;
            this.filesListView.Text = "ownerDrawnListBox1";
            this.filesListView.DrawItem += new SolriLia.CommonLibrary.DrawItemHandler(this.filesListView_DrawItem);
            this.filesListView.Click += new System.EventHandler(this.filesListView_Click);
            this.filesListView.DoubleClick += new System.EventHandler(this.filesListView_DoubleClick);
            this.filesListView.SelectedIndexChanged += new System.EventHandler(this.filesListView_SelectedIndexChanged);
            // 
            // filePathLabel
            // 
            this.filePathLabel.Location = new System.Drawing.Point(0, 45);
            this.filePathLabel.Name = "filePathLabel";
            this.filePathLabel.Size = new System.Drawing.Size(170, 20);
            this.filePathLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.filePathLabel_Paint);
            // 
            // previewCheckBox
            // 
            this.previewCheckBox.Checked = true;
            this.previewCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.previewCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.previewCheckBox.Location = new System.Drawing.Point(0, 0);
            this.previewCheckBox.Name = "previewCheckBox";
            this.previewCheckBox.Size = new System.Drawing.Size(120, 17);
            this.previewCheckBox.TabIndex = 21;
            this.previewCheckBox.Text = "Preview";
            this.previewCheckBox.Visible = false;
            this.previewCheckBox.CheckStateChanged += new System.EventHandler(this.previewCheckBox_CheckStateChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.previewAndOptionsPanel);
            this.panel1.Controls.Add(this.previewCheckBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(200, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(120, 196);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.filterComboBox);
            this.panel2.Controls.Add(this.filterLabel);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.fileNameTextBox);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 84);
            // 
            // CompleteFileDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(320, 196);
            this.Controls.Add(this.filesListView);
            this.Controls.Add(this.upButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.sizeHeader);
            this.Controls.Add(this.filePathLabel);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.Name = "CompleteFileDialog";
            this.Text = "File dialog";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
