using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace OBTAFEN.Apps.Winforms.utils
{
    /// <summary>
    /// Shows a folder in a ListView (columns name, size, type, date) and walks its sub-folders,
    /// at most maxDepth levels deep counting the starting folder as 1. A file item's Text is its
    /// file name and its Name the name without extension; folders use image 4, data files (txt,
    /// dat, xls) image 0, pdf 1, pictures 2, other files 3.
    /// </summary>
    public class SimpleFileNavigator
    {
        private const int FolderImage = 4;

        private readonly ListView listView;
        private readonly int maxDepth;
        /// <summary>
        /// The folders entered, the starting one at the bottom.
        /// </summary>
        private readonly Stack<string> folders = new Stack<string>();

        public SimpleFileNavigator(ListView listView, string root, int maxDepth)
        {
            this.listView = listView;
            this.maxDepth = maxDepth;
            this.resetDirection(root);
        }

        /// <summary>
        /// Level of the folder shown: 1 is the starting folder.
        /// </summary>
        public int Depth
        {
            get { return this.folders.Count; }
        }

        public string CurrentDirection
        {
            get { return this.folders.Peek(); }
        }

        /// <summary>
        /// Starts again from the given folder.
        /// </summary>
        public void resetDirection(string root)
        {
            this.folders.Clear();
            this.folders.Push(root);
        }

        /// <summary>
        /// Fills the list with the sub-folders (while a deeper level is allowed) and the files of
        /// the folder shown; a folder that does not exist yet shows empty.
        /// </summary>
        public void ReloadItems()
        {
            this.listView.BeginUpdate();
            this.listView.Items.Clear();
            if (Directory.Exists(this.CurrentDirection))
            {
                if (this.Depth < this.maxDepth)
                {
                    foreach (DirectoryInfo dir in SimpleFileManager.Folders(this.CurrentDirection))
                    {
                        ListViewItem item = new ListViewItem(dir.Name, FolderImage);
                        item.Name = dir.Name;
                        item.SubItems.Add("");
                        item.SubItems.Add("Folder");
                        item.SubItems.Add(dir.LastWriteTime.ToString("yyyy-MM-dd HH:mm"));
                        this.listView.Items.Add(item);
                    }
                }
                foreach (FileInfo file in SimpleFileManager.Files(this.CurrentDirection))
                {
                    ListViewItem item = new ListViewItem(file.Name, ImageOf(file.Extension));
                    item.Name = Path.GetFileNameWithoutExtension(file.Name);
                    item.SubItems.Add(((file.Length + 1023) / 1024) + " KB");
                    item.SubItems.Add(file.Extension.TrimStart('.').ToUpperInvariant());
                    item.SubItems.Add(file.LastWriteTime.ToString("yyyy-MM-dd HH:mm"));
                    this.listView.Items.Add(item);
                }
            }
            this.listView.EndUpdate();
        }

        /// <summary>
        /// Opens the focused item when it is a folder.
        /// </summary>
        public void EnterIntoFocusedItem()
        {
            ListViewItem item = this.listView.FocusedItem;
            if (item != null && item.ImageIndex == FolderImage && this.Depth < this.maxDepth)
            {
                this.folders.Push(Path.Combine(this.CurrentDirection, item.Text));
                this.ReloadItems();
            }
        }

        /// <summary>
        /// Goes back to the folder above, never above the starting one.
        /// </summary>
        public void BackFromLastItem()
        {
            if (this.Depth > 1)
            {
                this.folders.Pop();
                this.ReloadItems();
            }
        }

        private static int ImageOf(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".txt":
                case ".dat":
                case ".xls":
                    return 0;
                case ".pdf":
                    return 1;
                case ".jpg":
                case ".gif":
                case ".bmp":
                case ".png":
                    return 2;
                default:
                    return 3;
            }
        }
    }
}
