/*
 * Edits the device configuration's sweeps, virtual band pairs and virtual bands through three
 * stacked panels switched with BringToFront: pnlStep1 for sweeps and their items, pnlStep2 for
 * virtual bands, band pairs and IM checkboxes, and pnlStep2PIMSetting, which hosts a
 * FormBandSetting for one selected pair. All three lists live in devConfig, and each tree is
 * rebuilt from them. Full names are rebuilt from nodes as prefix|name, where the part before the
 * first '|' becomes a grouping node. Sweep item node text is split on '\\' back into band pair,
 * measure solution and PIM order, and F rows on ':', so names may contain neither character. Most
 * edits report through Success, which also calls sm.Save, or through Error. Load calls
 * sm.UpdateCurrentBandSweepParas with CombinerType.Coupler before any tree is built, and closing
 * calls it with devConfig.CombinerType before sm.Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBTAFEN.Platform;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormMSweepSetup : FormListInputer
    {
        /// <summary>
        /// The panel showPIMSetup was opened from. btnBack2BandPairs returns to it, and
        /// BandParaSelected reads the sweep tree when it is pnlStep1 and the band pair tree
        /// otherwise. It stays null until showPIMSetup first runs.
        /// </summary>
        private Panel pnlFromWho;

        /// <summary>
        /// FillPIMOrders appends this entry last to cbxPIMOrder; choosing it makes btnAddMSweepItem
        /// add one item for each preceding order.
        /// </summary>
        private const string ALLIMS = "ALL";
        /// <summary>
        /// Separates IM names inside IMstr and a pair's IMsStr, e.g. "IM3L,IM5R".
        /// </summary>
        private const char IMSEPRATOR = ',';

        /// <summary>
        /// Splits a full name at its first occurrence into group prefix and name; a name with it at
        /// index 0, such as "|A", is not grouped and shows as one top-level node.
        /// </summary>
        private const char NAMESPERATOR = '|';
        /// <summary>
        /// Separates band pair, measure solution and PIM order in a sweep item's node text; its
        /// presence is also how node code tells item nodes from sweep nodes.
        /// </summary>
        private const char ITEMSPERATOR = '\\';

        /// <summary>
        /// Child count of a band pair node (its F1 and F2 rows) in tvwBandPairs, used to tell pairs
        /// from prefix groups; times three it is the descendant count of a standalone pair in
        /// tvwBandPairs2, where the F rows also carry min and max rows.
        /// </summary>
        private const int TWOCHILD = 2;

        /// <summary>
        /// The FormBandSetting embedded in pnlStep2PIMSetting; each showPIMSetup makes a new one,
        /// and btnBack2BandPairs closes and disposes it.
        /// </summary>
        private FormBandSetting frmSetting;

        /// <summary>
        /// Working IM selection behind the pnlIMs checkboxes as a comma-joined list; it is loaded
        /// from the selected pair or a default, changed by chkIM_Click and copied into new pairs by
        /// btnAddBandPair.
        /// </summary>
        private string IMstr = "";

        public FormMSweepSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the name contains ':' or '\\'. F row text is later split on ':' and sweep item
        /// text on '\\', so either character in a name would shift the parsed fields.
        /// </summary>
        private bool IsNameNotOK(string name)
        {
            return (name.Contains(':') || name.Contains(ITEMSPERATOR));
        }

        /// <summary>
        /// Moves to the band pair panel and clears the messages on both panels so no stale result
        /// shows.
        /// </summary>
        private void btnNext2VBandPair_Click(object sender, EventArgs e)
        {
            this.pnlStep2.BringToFront();
            tbxMsg1.Clear();

            tbxMsg2.Clear();
        }
        private void btnBack2Sweep_Click(object sender, EventArgs e)
        {
            // Both step-one trees are rebuilt because step two may have added, deleted or renamed
            // pairs, and a rename also rewrote BandPairName in sweep items.
            VBandPairs2UI(tvwBandPairs2, true);
            MSweep2UI(tvwMSweeps);
            tbxMsg1.Clear();
            tbxMsg2.Clear();
            pnlStep1.BringToFront();
            RemoveCausesValidation(this);
        }

        /// <summary>
        /// Leaves the hosted band setting and shows whichever step opened it. Both fields are
        /// null-checked because they are only set by showPIMSetup.
        /// </summary>
        private void btnBack2BandPairs_Click(object sender, EventArgs e)
        {
            tbxMsg1.Clear();
            tbxMsg2.Clear();
            if (pnlFromWho != null)
                pnlFromWho.BringToFront();
            // Closing and disposing the embedded form here means the next showPIMSetup always
            // starts with a fresh one.
            if (frmSetting != null) { frmSetting.Close(); frmSetting.Dispose(); }
        }



        private void FormMSweepSetup_Load(object sender, EventArgs e)
        {
            // The Coupler call comes before LoadForm reads devConfig.CurrentBandSweepParas, so
            // every tree is built after it.
            sm.UpdateCurrentBandSweepParas(OBTAFEN.Platform.Classes.CombinerType.Coupler);
            LoadForm();
        }
        /// <summary>
        /// Also reached from btnClose. It repeats the Load call with devConfig.CombinerType instead
        /// of Coupler, then calls sm.Save before the base handling.
        /// </summary>
        protected override void closeWhenDeactivate()
        {
            sm.UpdateCurrentBandSweepParas(devConfig.CombinerType);
            sm.Save();
            base.closeWhenDeactivate();
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            closeWhenDeactivate();
        }

        /// <summary>
        /// Builds each view once, in dependency order: the virtual band tree, the editable pair
        /// tree, the measure solution list, the pair tree with min/max rows (which also fills
        /// cbxPIMOrder), then the sweeps.
        /// </summary>
        private void LoadForm()
        {
            VBands2UI(tvwVBands);

            VBandPairs2UI(tvwBandPairs, false);

            // Holds the MeasureSolution enum names so btnAddMSweepItem can Enum.Parse the selected
            // text, and index 0 keeps SelectedItem non-null. Running this twice would list every
            // name twice.
            cbxPIMSolution.Items.AddRange(Enum.GetNames(typeof(MeasureSolution)));
            cbxPIMSolution.SelectedIndex = 0;


            VBandPairs2UI(tvwBandPairs2, true);

            MSweep2UI(tvwMSweeps);

            tbxMsg1.Clear();
            tbxMsg1.ContextMenu = new ContextMenu(); // 不显示右键菜单
            tbxMsg2.Clear();
            tbxMsg2.ContextMenu = new ContextMenu(); // 不显示右键菜单
        }
        #region MsweepSets

        /// <summary>
        /// Rebuilds the sweep tree from devConfig.MSweeps in list order. An unprefixed sweep is a
        /// top node, a prefixed one sits under its group node, and each sweep's items are its
        /// children shown as ToString text. The first sweep is then selected and its full name
        /// copied into tbxMSweepName.
        /// </summary>
        private void MSweep2UI(TreeView tvw)
        {
            tvw.Nodes.Clear();
            int ix;
            TreeNode node;
            string prefix, name;
            foreach (MSweep ms in devConfig.MSweeps)
            {
                node = null;
                ix = ms.MSweepName.IndexOf(NAMESPERATOR);
                // Example: "Band|S1" gives ix 4, prefix "Band" and name "S1"; "|S1" gives ix 0 and
                // stays a top node.
                if (ix > 0)
                {
                    prefix = ms.MSweepName.Substring(0, ix);
                    name = ms.MSweepName.Substring(ix + 1, ms.MSweepName.Length - ix - 1);
                    // Reuses an existing group so sweeps sharing a prefix share one parent. The
                    // lookup always searches tvwMSweeps.
                    node = GetPrefixMSweepNode(prefix);
                    if (node != null)
                    {
                        node = node.Nodes.Add(name);
                    }
                    else
                    {
                        node = tvw.Nodes.Add(prefix);
                        node = node.Nodes.Add(name);
                    }
                }
                else
                {
                    node = tvw.Nodes.Add(ms.MSweepName);
                }
                // Items go under the sweep node itself, which is the name node for a prefixed
                // sweep.
                foreach (MSweepItem msi in ms.MSweepItems)
                {
                    node.Nodes.Add(msi.ToString());
                }
            }

            // Depth-first, skipping group nodes, so the selection and the name box start on a real
            // sweep.
            node = GetFirstMSweepNode(tvw.Nodes);
            if (node != null)
            {
                tvw.SelectedNode = node;
                if (node.Parent == null)
                {
                    tbxMSweepName.Text = node.Text;
                }
                else
                {
                    tbxMSweepName.Text = node.Parent.Text + NAMESPERATOR + node.Text;
                }
            }

        }
        //---------------------------------------------------

        private void btnAddMSweep_Click(object sender, EventArgs e)
        {
            // Adds an empty sweep named from tbxMSweepName after rejecting blank names, names with
            // ':' or '\\', and exact duplicates. The node is inserted in place instead of
            // rebuilding the tree.
            string mSweepName = tbxMSweepName.Text.Trim();
            if (mSweepName == string.Empty)
            {
                Error(tbxMsg2, ResFromStr("ItemEmpty"));
                return;
            }

            if (IsNameNotOK(mSweepName))
            {
                Error(tbxMsg2, ResFromStr("ItemFormat"));
                return;
            }

            // Whole names are compared, so "A|B" and "B" count as distinct.
            if (devConfig.MSweeps.Find(obj => obj.MSweepName == mSweepName) != null)
            {
                Error(tbxMsg2, "[ " + mSweepName + " ] " + ResFromStr("ItemExist"));
                return;
            }

            //---------------------------------------
            MSweep newObj = new MSweep();
            newObj.MSweepName = mSweepName;

            devConfig.MSweeps.Add(newObj);
            int ix = mSweepName.IndexOf(NAMESPERATOR);
            if (ix <= 0)
            {
                tvwMSweeps.Nodes.Add(mSweepName);
            }
            else
            {
                string prefix = mSweepName.Substring(0, ix);
                string name = mSweepName.Substring(ix + 1, mSweepName.Length - ix - 1);

                // A new group node is created when no top node with this text already holds
                // sweeps.
                TreeNode prenode = GetPrefixMSweepNode(prefix);
                if (prenode == null)
                    prenode = tvwMSweeps.Nodes.Add(prefix);
                prenode.Nodes.Add(name);
            }

            Success(tbxMsg2, ResFromStr("ItemAdd"));
        }

        /// <summary>
        /// Deletes the sweep whose full name is in tbxMSweepName; when no sweep has that name,
        /// nothing happens and no message is shown.
        /// </summary>
        private void btnDelMSweep_Click(object sender, EventArgs e)
        {
            string sweepName = tbxMSweepName.Text.Trim();
            // The sweep named by devConfig.ActiveMSweep cannot be removed.
            if (devConfig.ActiveMSweep == sweepName)
            {
                Error(tbxMsg2, "[" + sweepName + "] " + ResFromStr("ItemUsing"));
                return;
            }

            MSweep sweep = devConfig.MSweeps.Find(obj => obj.MSweepName == sweepName);
            if (sweep != null)
            {
                devConfig.MSweeps.Remove(sweep);
                // The rebuild resets the selection to the first remaining sweep.
                MSweep2UI(tvwMSweeps);
                Success(tbxMsg2, ResFromStr("ItemDelete"));
            }
        }
        /// <summary>
        /// Renames the selected sweep to the text in tbxMSweepName. The new name must be valid and
        /// unused, and the old name is rebuilt from the selected node, not read from the box.
        /// </summary>
        private void btnRenameMSweep_Click(object sender, EventArgs e)
        {
            string sweepName = tbxMSweepName.Text.Trim();
            if (string.IsNullOrEmpty(sweepName))
            {
                Error(tbxMsg2, ResFromStr("ItemEmpty"));
                return;
            }

            if (IsNameNotOK(sweepName))
            {
                Error(tbxMsg2, ResFromStr("ItemFormat"));
                return;
            }

            if (devConfig.MSweeps.Find(obj => obj.MSweepName == sweepName) != null)
            {
                Error(tbxMsg2, "[ " + sweepName + " ] " + ResFromStr("ItemExist"));
                return;
            }

            // Any node of a sweep, whether the sweep or one of its items, resolves to that sweep;
            // a group node gives null.
            TreeNode node = GetMSweepNode(tvwMSweeps.SelectedNode);
            if (node == null)
            {
                Error(tbxMsg2, ResFromStr("ItemUnselected"));
                return;
            }
            string oldSweepName = node.Parent == null ? node.Text : node.Parent.Text + NAMESPERATOR + node.Text;
            MSweep ms = devConfig.MSweeps.Find(obj => obj.MSweepName == oldSweepName);
            ms.MSweepName = sweepName;
            // Keeps the active sweep pointing at the same sweep after the rename.
            if (devConfig.ActiveMSweep == oldSweepName)
            {
                devConfig.ActiveMSweep = sweepName;
            }

            // The rebuild moves the sweep under its new group if the prefix changed.
            MSweep2UI(tvwMSweeps);


            Success(tbxMsg2, ResFromStr("ItemRename"));
        }

        /// <summary>
        /// Copies the full name of the sweep owning the selected node into tbxMSweepName, where
        /// rename and delete read it; selecting a group node leaves the box unchanged.
        /// </summary>
        private void tvwMSweeps_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode node = GetMSweepNode(e.Node);

            if (node != null)
            {
                if (node.Parent == null)
                {
                    tbxMSweepName.Text = node.Text;
                }
                else
                {
                    tbxMSweepName.Text = node.Parent.Text + NAMESPERATOR + node.Text;
                }
            }
            tbxMsg2.Text = "";
        }

        /// <summary>
        /// Maps a tvwMSweeps node to its sweep node by level. Level 2 is an item of a prefixed
        /// sweep. Level 1 is an item of an unprefixed sweep when its text contains '\\', otherwise
        /// a prefixed sweep. Level 0 is a sweep when it has no children or its first child is an
        /// item; otherwise it is a group and yields null.
        /// </summary>
        private TreeNode GetMSweepNode(TreeNode selectedNode)
        {
            if (selectedNode == null) return null;
            if (selectedNode.Level == 2) //MSweepItem
                return selectedNode.Parent;
            //---------------------------------------
            if (selectedNode.Level == 1)
                //名前前缀Level==1, MSweepName Level == 1
                if (selectedNode.Text.Contains(ITEMSPERATOR))  //MSweepItem
                    return selectedNode.Parent;
                else return selectedNode;
            //---------------------------------------
            if (selectedNode.Level == 0)
                //无名称前缀Level == 0, 名称前缀Level==0, MSweepName Level==0
                if (selectedNode.GetNodeCount(false) <= 0)
                    return selectedNode;
                else if (selectedNode.Nodes[0].Text.Contains(ITEMSPERATOR))
                    return selectedNode;
            return null;
        }

        /// <summary>
        /// Depth-first search for the first node GetMSweepNode accepts; a rejected group is
        /// searched through its children. Example: [G(S1(item)), S2] returns S1.
        /// </summary>
        private TreeNode GetFirstMSweepNode(TreeNodeCollection nodes)
        {
            int i = 0;
            TreeNode node = null;
            if (nodes == null) return null;
            if (nodes.Count <= 0) return null;

            for (i = 0; i < nodes.Count; i++)//相当于(TreeNode node in nodes)
            {
                node = GetMSweepNode(nodes[i]);
                if (node == null)
                    node = GetFirstMSweepNode(nodes[i].Nodes);

                if (node != null) return node;
            }
            return null;
        }
        /// <summary>
        /// Finds the top-level group for a prefix: the text matches, the node has at least one
        /// child, and the first child is not an item. This keeps a top-level sweep of the same name
        /// from being taken as the group.
        /// </summary>
        private TreeNode GetPrefixMSweepNode(string prefix)
        {
            TreeNode node;
            for (int i = 0; i < tvwMSweeps.Nodes.Count; i++)
            {
                node = tvwMSweeps.Nodes[i];
                if (node.Text != prefix) continue;
                if (node.GetNodeCount(false) <= 0) continue;
                if (node.Nodes[0].Text.Contains(ITEMSPERATOR)) continue;
                return node;
            }
            return null;
        }




        #endregion




        #region MSweepItem

        /// <summary>
        /// Returns the node only when it is an item: level 2 under a prefixed sweep, or a childless
        /// level 1 node whose text contains '\\' under an unprefixed sweep.
        /// </summary>
        private TreeNode GetMSweepItem(TreeNode node)
        {
            if (node == null) return null;
            if (node.Level == 2)//MSwepItem Level 2
                return node;
            if (node.Level == 1 && node.GetNodeCount(false) <= 0 && node.Text.Contains(ITEMSPERATOR))//无名前缀 Level = 1
                return node;

            return null;
        }

        /// <summary>
        /// Opens the band setting for the pair of the item selected in the sweep tree, with
        /// pnlStep1 recorded as the panel to return to.
        /// </summary>
        private void btnPIMSetup2_Click(object sender, EventArgs e)
        {
            tbxMsg2.Text = string.Empty;
            showPIMSetup(pnlStep1);
        }

        /// <summary>
        /// Adds items to the selected sweep for the pair selected in tvwBandPairs2, the current
        /// measure solution and the chosen PIM order. It returns without a message if any of the
        /// three is missing.
        /// </summary>
        private void btnAddMSweepItem_Click(object sender, EventArgs e)
        {
            TreeNode ms = GetMSweepNode(tvwMSweeps.SelectedNode);
            TreeNode bdP = getBandPairNode(tvwBandPairs2, tvwBandPairs2.SelectedNode);
            if (ms == null || bdP == null || cbxPIMOrder.SelectedItem == null)
                return;
            string sweepName = ms.Parent == null ? ms.Text : ms.Parent.Text + NAMESPERATOR + ms.Text;
            string bdPName = bdP.Parent == null ? bdP.Text : bdP.Parent.Text + NAMESPERATOR + bdP.Text;
            List<PIMOrder> pimOrders = new List<PIMOrder>();
            // ALL expands to every preceding entry; the loop stops one short because FillPIMOrders
            // puts ALL last. Example: entries IM3L, IM5L, ALL give two items.
            if (cbxPIMOrder.SelectedItem.ToString() == ALLIMS)
            {
                for (int i = 0; i < cbxPIMOrder.Items.Count - 1; i++)
                {
                    pimOrders.Add((PIMOrder)Enum.Parse(typeof(PIMOrder), cbxPIMOrder.Items[i].ToString()));
                }
            }
            else
            {
                pimOrders.Add((PIMOrder)Enum.Parse(typeof(PIMOrder), cbxPIMOrder.SelectedItem.ToString()));
            }
            foreach (PIMOrder pimOrder in pimOrders)
            {
                MSweepItem newObj = new MSweepItem();
                newObj.BandPairName = bdPName;
                // The item's ToString text is the key for the duplicate check here and for later
                // deletion and moves.
                newObj.MeasureSolution = (MeasureSolution)Enum.Parse(typeof(MeasureSolution), cbxPIMSolution.SelectedItem.ToString());
                newObj.PIMOrder = pimOrder;

                MSweep sweep = devConfig.MSweeps.Find(obj => obj.MSweepName == sweepName);
                if (sweep != null)
                {
                    // Existing texts are skipped. With ALL, the message left afterwards reflects
                    // only the last order processed.
                    if (sweep.MSweepItems.Find(obj => obj.ToString() == newObj.ToString()) == null)
                    {
                        sweep.MSweepItems.Add(newObj);
                        ms.Nodes.Add(newObj.ToString());
                        Success(tbxMsg2, ResFromStr("ItemAdd"));
                    }
                    else
                    {
                        Error(tbxMsg2, "[ " + newObj.ToString() + " ] " + ResFromStr("ItemExist"));
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected item by parsing its node text back into an MSweepItem and removing
        /// the stored item whose ToString matches.
        /// </summary>
        private void btnDelMSweepItem_Click(object sender, EventArgs e)
        {
            TreeNode msi = GetMSweepItem(tvwMSweeps.SelectedNode);
            if (msi == null)
                return;
            TreeNode ms = GetMSweepNode(msi);
            string sweepName = ms.Parent == null ? ms.Text : ms.Parent.Text + NAMESPERATOR + ms.Text;

            MSweepItem newObj = new MSweepItem();
            // Expects three '\\'-separated fields: band pair, measure solution name and PIM order
            // name.
            string[] strs = msi.Text.Split(ITEMSPERATOR);
            newObj.BandPairName = strs[0].Trim();
            newObj.MeasureSolution = (MeasureSolution)Enum.Parse(typeof(MeasureSolution), strs[1].Trim());
            newObj.PIMOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), strs[2].Trim());

            MSweep sweep = devConfig.MSweeps.Find(obj => obj.MSweepName == sweepName);
            if (sweep != null)
            {
                // The active sweep must keep at least one item, so deleting its last item is
                // refused.
                if (sweep.MSweepName == devConfig.ActiveMSweep && sweep.MSweepItems.Count <= 1)
                {
                    Error(tbxMsg2, ResFromStr("ItemNotBeDelete"));
                    return;
                }

                MSweepItem findedMsi = sweep.MSweepItems.Find(obj => obj.ToString() == newObj.ToString());
                if (findedMsi != null)
                {
                    sweep.MSweepItems.Remove(findedMsi);
                    ms.Nodes.Remove(msi);
                    Success(tbxMsg2, ResFromStr("ItemDelete"));
                }
            }
        }
        private void btnMveMSweepUP_Click(object sender, EventArgs e)
        {
            MoveCurrMSweepItem(true);
        }
        private void btnMveMSweepDN_Click(object sender, EventArgs e)
        {
            MoveCurrMSweepItem(false);
        }

        /// <summary>
        /// Moves the selected item one place up or down by swapping its contents with its
        /// neighbour's rather than reordering the list; both are located by their text. Example:
        /// with items [A, B, C], B selected and up, the first stored item takes B's values and the
        /// second takes A's, giving [B, A, C]. The selection follows to the first node, so repeated
        /// clicks keep moving B.
        /// </summary>
        private void MoveCurrMSweepItem(bool up)
        {
            TreeNode tn = GetMSweepItem(tvwMSweeps.SelectedNode);
            if (tn == null) return;
            // No neighbour exists at either end of the list, so the move stops there.
            TreeNode tnsrc = up ? tn.PrevNode : tn.NextNode;
            TreeNode tnpa = tn.Parent;
            if (tnsrc == null || tnpa == null) return;

            MSweepItem item = new MSweepItem();
            MSweepItem itemmvto = new MSweepItem();
            string[] strs = null;
            strs = tn.Text.Split(ITEMSPERATOR);
            item.BandPairName = strs[0].Trim();
            item.MeasureSolution = (MeasureSolution)Enum.Parse(typeof(MeasureSolution), strs[1].Trim());
            item.PIMOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), strs[2].Trim());

            strs = tnsrc.Text.Split(ITEMSPERATOR);
            itemmvto.BandPairName = strs[0].Trim();
            itemmvto.MeasureSolution = (MeasureSolution)Enum.Parse(typeof(MeasureSolution), strs[1].Trim());
            itemmvto.PIMOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), strs[2].Trim());

            string sweepName = tnpa.Parent == null ? tnpa.Text : tnpa.Parent.Text + NAMESPERATOR + tnpa.Text;
            MSweep sweep = devConfig.MSweeps.Find(m => m.MSweepName == sweepName);
            if (sweep != null)
            {
                MSweepItem found = sweep.MSweepItems.Find(item1 => item1.ToString() == item.ToString());
                MSweepItem foundmvto = sweep.MSweepItems.Find(item1 => item1.ToString() == itemmvto.ToString());
                if (found != null && foundmvto != null)
                {
                    MSweepItem midItem = new MSweepItem();
                    midItem.copy(foundmvto);
                    foundmvto.copy(found);
                    found.copy(midItem);
                    // Node texts are rewritten from the swapped items so the tree matches the list
                    // order.
                    tnsrc.Text = foundmvto.ToString();
                    tn.Text = found.ToString();
                    tvwMSweeps.SelectedNode = tnsrc;
                }
            }
        }

        #endregion

        #region VBandPair/command




        /// <summary>
        /// The band pair parameters the band setting works on, or null. From pnlStep1, the pair
        /// name is the first field of the selected item's text, so a selected sweep or group gives
        /// null. Otherwise it is the full name of the pair selected in tvwBandPairs.
        /// </summary>
        internal BandSweepPara BandParaSelected
        {
            get
            {
                string pairName = "";
                TreeNode node;
                if (pnlFromWho == pnlStep1)
                {
                    node = tvwMSweeps.SelectedNode;//设置扫描 
                    if (node != null && node.Text.Contains(ITEMSPERATOR))
                        pairName = node.Text.Split(ITEMSPERATOR)[0].Trim();
                }
                else
                {
                    node = getBandPairNode(tvwBandPairs, tvwBandPairs.SelectedNode);
                    if (node != null)
                        pairName = node.Parent == null ? node.Text : node.Parent.Text + NAMESPERATOR + node.Text;
                }

                if (string.IsNullOrEmpty(pairName)) return null;
                return devConfig.CurrentBandSweepParas.Find(obj => obj.Band == pairName);
            }
        }


        /// <summary>
        /// Rebuilds a pair tree from the entries of devConfig.CurrentBandSweepParas whose IsMBand
        /// is true, grouped by prefix. With isMinMaxAslo false (tvwBandPairs), each pair gets F1/F2
        /// rows and keeps its IMsStr in Tag. With true (tvwBandPairs2), the F rows also get min/max
        /// rows. The first pair is then selected and loads either the IM checkboxes or the PIM
        /// order list.
        /// </summary>
        private void VBandPairs2UI(TreeView tvw, bool isMinMaxAslo)
        {
            tvw.Nodes.Clear();
            TreeNode node;
            TreeNode tn;
            foreach (BandSweepPara item in devConfig.CurrentBandSweepParas)
            {
                if (item.IsMBand)
                {
                    int ix = item.Band.IndexOf(NAMESPERATOR);
                    if (ix > 0)
                    {
                        string prefix = item.Band.Substring(0, ix);
                        string name = item.Band.Substring(ix + 1, item.Band.Length - ix - 1);
                        tn = getPrefixBandPairNode(tvw, prefix);
                        if (tn == null)
                            tn = tvw.Nodes.Add(prefix);
                        node = tn.Nodes.Add(name);
                    }
                    else
                        node = tvw.Nodes.Add(item.Band);
                    VBandPairsDetail2Node(node, item, isMinMaxAslo);
                }
            }

            if (tvw.Nodes.Count > 0)
            {
                // In tvwBandPairs a standalone pair has exactly two descendants, its F1 and F2
                // rows, so it is selected directly; otherwise the first node is a group and its
                // first child is taken.
                if (tvw.Nodes[0].GetNodeCount(true) == TWOCHILD)
                    tvw.SelectedNode = tvw.Nodes[0];
                else
                    tvw.SelectedNode = tvw.Nodes[0].Nodes[0];
                string vbandPair = tvw.SelectedNode.Parent == null ? tvw.SelectedNode.Text : tvw.SelectedNode.Parent.Text + NAMESPERATOR + tvw.SelectedNode.Text;

                if (!isMinMaxAslo)
                {
                    tbxBandPairName.Text = vbandPair;
                    // Tag holds the IMsStr stored by VBandPairsDetail2Node.
                    IMstr = tvw.SelectedNode.Tag as string;
                    IMstr2chkIM(IMstr);
                }
                else
                {
                    BandSweepPara bsp = devConfig.CurrentBandSweepParas.Find(value => value.Band == vbandPair);
                    FillPIMOrders(bsp);
                }
            }
            else
            {
                // With no pairs, the checkboxes fall back to IM3L alone, the same default
                // chkIM_Click enforces.
                if (!isMinMaxAslo)
                {
                    IMstr = "IM3L";
                    IMstr2chkIM(IMstr);
                }
            }
        }
        /// <summary>
        /// Adds the pair's rows as "F1 : band" and "F2 : band"; tvwVBands_DoubleClick later parses
        /// the text after ':'.
        /// </summary>
        private void VBandPairsDetail2Node(TreeNode tn, BandSweepPara item, bool isMinMaxAslo)
        {
            if (!isMinMaxAslo)
            {
                tn.Nodes.Add("F1" + " : " + item.F1Band);
                tn.Nodes.Add("F2" + " : " + item.F2Band);
                tn.Tag = item.IMsStr;
            }
            else
            {
                TreeNode tmp;
                Band foundBand;
                tmp = tn.Nodes.Add("F1" + " : " + item.F1Band);
                // Min and max rows come from the band's TxMin and TxMax in MHz with one decimal,
                // and are added only when a band of that name is found.
                foundBand = devConfig.CurrentBands.Find(value => value.Name == item.F1Band);
                if (foundBand != null)
                {
                    tmp.Nodes.Add("min: " + DataPrecision2.Freq2str(foundBand.TxMin, "###0.0", FreqUnits.MHz));
                    tmp.Nodes.Add("max: " + DataPrecision2.Freq2str(foundBand.TxMax, "###0.0", FreqUnits.MHz));
                }
                tmp = tn.Nodes.Add("F2" + " : " + item.F2Band);
                foundBand = devConfig.CurrentBands.Find(value => value.Name == item.F2Band);
                if (foundBand != null)
                {
                    tmp.Nodes.Add("min: " + DataPrecision2.Freq2str(foundBand.TxMin, "###0.0", FreqUnits.MHz));
                    tmp.Nodes.Add("max: " + DataPrecision2.Freq2str(foundBand.TxMax, "###0.0", FreqUnits.MHz));
                }
            }
        }





        //界面获取带对节点
        private TreeNode getBandPairNode(TreeView tvw, TreeNode node)
        {
            // Resolves a pair tree node to its pair node, or to null for groups, by counting
            // children; the tree's Name decides which layout is assumed. In tvwBandPairs, a child
            // node with two children is a grouped pair, a top node with exactly two descendants is
            // a standalone pair, and a childless child node is an F row whose parent is the pair.
            if (tvw.Name == "tvwBandPairs")
            {
                if (node != null)
                {
                    if (node.Parent != null && node.GetNodeCount(false) == TWOCHILD)// 带对全名称        
                        return node;
                    else if (node.Parent == null && node.GetNodeCount(true) == TWOCHILD)// 带对全名称
                        return node;
                    else if (node.Parent != null && node.GetNodeCount(false) == 0)// F1,F2
                        return node.Parent;
                }
            }
            else if (tvw.Name == "tvwBandPairs2")
            {
                if (node != null)
                {
                    // tvwBandPairs2 adds min/max rows, so the levels shift. Level 3 is a min/max
                    // row of a grouped pair. Level 2 is an F row of a grouped pair when it has
                    // children, else a min/max row of a standalone pair. Level 1 with exactly two
                    // descendants is an F row, else a grouped pair. Level 0 is a standalone pair
                    // only with six descendants.
                    if (node.Level == 3)//MSwepItem Level 3
                        return node.Parent.Parent;
                    else if (node.Level == 2)
                    {
                        if (node.GetNodeCount(false) > 0)//带对全名 Level 2
                            return node.Parent;
                        else if (node.GetNodeCount(false) == 0)//无名前缀 Level 2
                            return node.Parent.Parent;
                    }
                    else if (node.Level == 1)
                    {
                        if (node.GetNodeCount(true) == TWOCHILD)//有单独名前缀 Level 1
                            return node.Parent;
                        else						          //无名前缀 Level 1
                            return node;
                    }
                    else if (node.Level == 0)//有单独带对名前缀 Level 0
                    {
                        if (node.GetNodeCount(true) == (TWOCHILD * 3))
                            return node;
                        else
                            return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a top-level group by text, skipping nodes no larger than one standalone pair (two
        /// descendants in tvwBandPairs, six in tvwBandPairs2). Example: a group holding one pair in
        /// tvwBandPairs has 1 + 2 = 3 descendants and qualifies.
        /// </summary>
        private TreeNode getPrefixBandPairNode(TreeView tvw, string prefix)
        {
            int iTWOCHILD = (tvw.Name == "tvwBandPairs2") ? TWOCHILD * 3 : TWOCHILD;
            for (int i = 0; i < tvw.Nodes.Count; i++)
            {
                if (tvw.Nodes[i].GetNodeCount(true) <= iTWOCHILD) continue;
                if (tvw.Nodes[i].Text == prefix) return tvw.Nodes[i];
            }
            return null;
        }


        /// <summary>
        /// Adds a pair named from tbxBandPairName, using the first two virtual bands from
        /// GetFirstSecondNodes as F1 and F2 and the current IMstr as its IM list. F1 and F2 can be
        /// changed afterwards by double-clicking virtual bands.
        /// </summary>
        private void btnAddBandPair_Click(object sender, EventArgs e)
        {
            string VBandPairName = tbxBandPairName.Text.Trim();
            if (VBandPairName == string.Empty)
            {
                Error(tbxMsg1, ResFromStr("ItemEmpty"));
                return;
            }

            if (IsNameNotOK(VBandPairName))
            {
                Error(tbxMsg1, ResFromStr("ItemFormat"));
                return;
            }

            if (devConfig.CurrentBandSweepParas.Find(obj => obj.Band == VBandPairName) != null)
            {
                Error(tbxMsg1, "[ " + VBandPairName + " ] " + ResFromStr("ItemExist"));
                return;
            }

            TreeNode first, second;
            // Fails with 2VBand when no two distinct virtual bands exist.
            GetFirstSecondNodes(out first, out second);

            if (first == null || second == null)
            {
                Error(tbxMsg1, ResFromStr("2VBand"));
                return;
            }

            string f1Band = first.Parent == null ? first.Text : first.Parent.Text + NAMESPERATOR + first.Text;
            string f2Band = second.Parent == null ? second.Text : second.Parent.Text + NAMESPERATOR + second.Text;

            // IMsStr is set from the checkbox selection right after construction.
            BandSweepPara obj = new BandSweepPara(f1Band, f2Band, true, "IM3L,IM3R,IM5L,IM5R,IM2,HD2");
            obj.Band = VBandPairName;
            obj.IMsStr = IMstr;

            devConfig.CurrentBandSweepParas.Add(obj);
            TreeNode prenode = null;
            int ix = VBandPairName.IndexOf(NAMESPERATOR);
            if (ix <= 0)
            {
                prenode = tvwBandPairs.Nodes.Add(obj.Band);
                prenode.Nodes.Add("F1" + " : " + obj.F1Band);
                prenode.Nodes.Add("F2" + " : " + obj.F2Band);
            }
            else
            {
                string prefix = VBandPairName.Substring(0, ix);
                string name = VBandPairName.Substring(ix + 1, VBandPairName.Length - ix - 1);

                TreeNode preParent = getPrefixBandPairNode(tvwBandPairs, prefix);
                if (preParent == null)
                    prenode = tvwBandPairs.Nodes.Add(prefix);
                else
                    prenode = preParent;

                TreeNode node = prenode.Nodes.Add(name);
                node.Nodes.Add("F1" + " : " + obj.F1Band);
                node.Nodes.Add("F2" + " : " + obj.F2Band);
            }
            Success(tbxMsg1, ResFromStr("ItemAdd"));
        }

        /// <summary>
        /// Deletes the pair named in tbxBandPairName unless a sweep item uses it. The usage check
        /// runs first, so a referenced pair is never removed.
        /// </summary>
        private void btnDelVBandPair_Click(object sender, EventArgs e)
        {
            string vbandPair = tbxBandPairName.Text.Trim();

            foreach (MSweep ms in devConfig.MSweeps)
            {
                foreach (MSweepItem msi in ms.MSweepItems)
                {
                    if (msi.BandPairName == vbandPair)
                    {
                        Error(tbxMsg1, "[ " + vbandPair + " ] " + ResFromStr("ItemUsing"));
                        return;
                    }
                }
            }

            BandSweepPara objToRemove = devConfig.CurrentBandSweepParas.Find(obj => obj.Band == vbandPair);
            if (objToRemove != null)
            {
                devConfig.CurrentBandSweepParas.Remove(objToRemove);
                VBandPairs2UI(tvwBandPairs, false);
                Success(tbxMsg1, ResFromStr("ItemDelete"));
            }
        }


        /// <summary>
        /// Renames the pair selected in tvwBandPairs to the text in tbxBandPairName after the usual
        /// checks and a check that the new name is unused. Every sweep item referencing the old
        /// name is rewritten so later lookups still match.
        /// </summary>
        private void btnRenameVBPair_Click(object sender, EventArgs e)
        {

            string VBandPairName = tbxBandPairName.Text.Trim();
            if (string.IsNullOrEmpty(VBandPairName))
            {
                Error(tbxMsg1, ResFromStr("ItemEmpty"));
                return;
            }

            if (IsNameNotOK(VBandPairName))
            {
                Error(tbxMsg1, ResFromStr("ItemFormat"));
                return;
            }

            BandSweepPara tobj = devConfig.CurrentBandSweepParas.Find(obj => obj.Band == VBandPairName);
            if (tobj != null)
            {
                Error(tbxMsg1, "[ " + VBandPairName + " ] " + ResFromStr("ItemExist"));
                return;
            }

            // The old name comes from the tree selection; the box holds the new one.
            TreeNode node = getBandPairNode(tvwBandPairs, tvwBandPairs.SelectedNode);
            if (node == null)
            {
                Error(tbxMsg1, ResFromStr("ItemUnselected"));
                return;
            }
            string vbandPair = node.Parent == null ? node.Text : node.Parent.Text + NAMESPERATOR + node.Text;

            BandSweepPara bspara = devConfig.CurrentBandSweepParas.Find(obj => obj.Band == vbandPair);
            if (bspara != null)
            {
                foreach (MSweep ms in devConfig.MSweeps)
                {
                    foreach (MSweepItem msi in ms.MSweepItems)
                    {
                        if (msi.BandPairName == vbandPair)
                        {
                            msi.BandPairName = VBandPairName;
                        }
                    }
                }
                bspara.Band = VBandPairName;
                VBandPairs2UI(tvwBandPairs, false);
                Success(tbxMsg1, ResFromStr("ItemRename"));
            }
        }
        //---------------------------------------------------------------

        private void chkIM_Click(object sender, EventArgs e)
        {
            // Shared by every IM checkbox; only checkboxes inside pnlIMs are handled.
            if (!(sender is CheckBox)) return;
            CheckBox chk = sender as CheckBox;
            if (chk.Parent != pnlIMs) return;

            List<string> list = new List<string>(IMstr.Split(IMSEPRATOR));

            // Removing and then re-adding only when checked keeps each IM listed once, drops it
            // when unchecked, and puts a newly checked one at the end. Example: "IM3L,IM5L" plus
            // IM3R gives "IM3L,IM5L,IM3R".
            list.Remove(chk.Text); //去重要这句//----------
            if (chk.Checked)
            {
                list.Add(chk.Text);
            }
            // IM3L is re-added and its box re-ticked when the last IM was unchecked.
            if (list.Count <= 0)//不能全为空
            {
                list.Add("IM3L");
                chkIM3L.Checked = true;
            }
            IMstr = string.Join("" + IMSEPRATOR, list.ToArray());


            TreeNode node = getBandPairNode(tvwBandPairs, tvwBandPairs.SelectedNode);
            if (node != null)
            {
                string vbandPair = node.Parent == null ? node.Text : node.Parent.Text + NAMESPERATOR + node.Text;
                string crtedPair = tbxBandPairName.Text.Trim();
                // The selection is written to the stored pair only while the name box still shows
                // the selected pair, so composing IMs for a new pair leaves existing pairs alone.
                // This path sets the message itself and does not call sm.Save.
                if (vbandPair == crtedPair)
                {
                    BandSweepPara bsp = sm.GetBandSweepPara(vbandPair);
                    bsp.IMsStr = IMstr;
                    tbxMsg1.ForeColor = Color.Green;
                    tbxMsg1.Text = ResFromStr("ItemUpdate");
                }
            }
        }

        private void btnPIMSetup_Click(object sender, EventArgs e)
        {
            tbxMsg1.Text = string.Empty;
            showPIMSetup(pnlStep2);
        }


        #endregion

        #region Internal PIMSetup VBand

        //---------------------------------------------------



        private void IMstr2chkIM(string str)
        {
            List<string> li = new List<string>(str.Split(IMSEPRATOR));

            CheckBox chk;
            foreach (Control cd in pnlIMs.Controls)
            {
                if (cd is CheckBox)
                {
                    chk = cd as CheckBox;
                    chk.Checked = li.Contains(chk.Text);
                }
            }

        }
        /// <summary>
        /// Lists the pair's IMs as PIM orders and appends ALL only when there is at least one. A
        /// null pair leaves the previous entries in place.
        /// </summary>
        private void FillPIMOrders(BandSweepPara bdsp)
        {
            if (bdsp == null) return;
            cbxPIMOrder.Items.Clear();
            foreach (PIMOrder pimO in bdsp.IMs)
            {
                cbxPIMOrder.Items.Add(pimO.ToString());
            }
            if (cbxPIMOrder.Items.Count > 0)
            {
                cbxPIMOrder.Items.Add(ALLIMS); //all PIMOrders
                cbxPIMOrder.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Embeds a new FormBandSetting in pnlStep2PIMSetting and brings that panel forward.
        /// pnlFromWho is set before the null check because BandParaSelected reads it to choose the
        /// tree that supplies the pair.
        /// </summary>
        private void showPIMSetup(Panel backTo)
        {
            pnlFromWho = backTo;

            if (BandParaSelected == null)
            {
                Error(tbxMsg1, ResFromStr("ItemUnselected"));
                return;
            }

            frmSetting = new FormBandSetting(this, pnlFromWho);
            // With TopLevel false, a Form can be parented inside a panel like any other control.
            frmSetting.TopLevel = false;
            frmSetting.Dock = DockStyle.None;
            frmSetting.Parent = pnlStep2PIMSetting;
            // x lies right of the back button, with a gap equal to the button's left margin, less
            // the panel's left padding; y centres the form vertically. Example: button Left 8,
            // Width 40, padding 0, panel height 500 and form height 300 give (56, 100). The width
            // then fills the rest of the panel.
            frmSetting.Location = new Point(btnBack2BandPairs.Left * 2 + btnBack2BandPairs.Width - pnlStep2PIMSetting.Padding.Left,
                (pnlStep2PIMSetting.ClientRectangle.Height - frmSetting.Height) / 2);
            frmSetting.Width = pnlStep2PIMSetting.ClientRectangle.Width - frmSetting.Left;

            frmSetting.Show();

            pnlStep2PIMSetting.BringToFront();
        }

        /// <summary>
        /// Loads the selected pair's name and IM list into the editor. Group nodes change nothing
        /// but still clear the message, and the result of sm.GetBandSweepPara is used directly.
        /// </summary>
        private void tvwBandPairs_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode node = getBandPairNode(tvwBandPairs, e.Node);
            if (node != null)
            {
                tbxBandPairName.Text = node.Parent == null ? node.Text : node.Parent.Text + NAMESPERATOR + node.Text;
                IMstr = sm.GetBandSweepPara(tbxBandPairName.Text).IMsStr;
                IMstr2chkIM(IMstr);
            }
            tbxMsg1.Text = "";
        }

        /// <summary>
        /// Refreshes the PIM order choices whenever another pair is picked for new sweep items.
        /// </summary>
        private void tvwBandPairs2_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode node = getBandPairNode(tvwBandPairs2, e.Node);
            if (node != null)
            {
                string bandPairName = node.Parent == null ? node.Text : node.Parent.Text + NAMESPERATOR + node.Text;
                BandSweepPara bsp = devConfig.CurrentBandSweepParas.Find(value => value.Band == bandPairName);
                FillPIMOrders(bsp);
            }
            tbxMsg2.Text = "";
        }
        #endregion




        #region Internal VBands

        /// <summary>
        /// Rebuilds tvwVBands from the bands in devConfig.CurrentBands whose BandType is VBand. A
        /// prefixed band joins a top node with the same text that already has children, so a
        /// childless top band of that name does not act as a group. The first leaf is then selected
        /// and its values shown.
        /// </summary>
        private void VBands2UI(TreeView tvw)
        {
            tvw.Nodes.Clear();

            int ix = -1;
            int finded = -1;
            string prefix = "";
            string name = "";
            foreach (Band bd in devConfig.CurrentBands)
            {
                if (bd.BandType == BandType.VBand)
                {
                    ix = bd.Name.IndexOf(NAMESPERATOR);
                    if (ix <= 0)
                    {
                        tvw.Nodes.Add(bd.Name);
                    }
                    else
                    {
                        finded = -1;
                        prefix = bd.Name.Substring(0, ix);
                        name = bd.Name.Substring(ix + 1, bd.Name.Length - ix - 1);
                        for (int i = 0; i < tvw.Nodes.Count; i++)//有前缀节点可分组
                        {
                            if (tvw.Nodes[i].FirstNode != null && tvw.Nodes[i].Text == prefix)
                            {
                                tvw.Nodes[i].Nodes.Add(name);
                                finded = i;
                                break;
                            }
                        }

                        if (finded < 0)
                        {
                            tvw.Nodes.Add(prefix).Nodes.Add(name);
                        }
                    }
                }
            }
            if (tvw.Nodes.Count > 0)
            {
                if (tvw.Nodes[0].Nodes.Count <= 0)
                {
                    tvw.SelectedNode = tvw.Nodes[0];
                }
                else
                {
                    tvw.SelectedNode = tvw.Nodes[0].Nodes[0];
                }
                VBandsDetail2UI(tbxVBandName, tbxMin, tbxMax);
            }
        }

        /// <summary>
        /// Shows the name, min and max of the band selected in tvwVBands, without units and with
        /// one decimal. A group node matches no band and leaves the boxes as they were.
        /// </summary>
        private void VBandsDetail2UI(TextBox tname, TextBox tmin, TextBox tmax)
        {
            if (tvwVBands.SelectedNode == null)
                return;
            string bdName;
            if (tvwVBands.SelectedNode.Parent == null)
            {
                bdName = tvwVBands.SelectedNode.Text;
            }
            else
            {
                bdName = tvwVBands.SelectedNode.Parent.Text + NAMESPERATOR + tvwVBands.SelectedNode.Text;
            }
            Band foundBand = devConfig.CurrentBands.Find(item => item.Name == bdName);
            if (foundBand != null)
            {
                tname.Text = bdName;
                tmin.Text = DataPrecision2.Freq2str(foundBand.TxMin, "###0.0", FreqUnits.none);
                tmax.Text = DataPrecision2.Freq2str(foundBand.TxMax, "###0.0", FreqUnits.none);
            }
        }



        /// <summary>
        /// Adds a virtual band, or updates one of the same name, from the three boxes. Checks run
        /// in order: non-empty valid name, non-blank prefix and name around '|', non-empty min and
        /// max, frequency format, then min strictly below max.
        /// </summary>
        private void btnAddVBand_Click(object sender, EventArgs e)
        {
            string bdname = tbxVBandName.Text.Trim();
            string bdmin = tbxMin.Text.Trim();
            string bdmax = tbxMax.Text.Trim();

            if (bdname == string.Empty)
            {
                Error(tbxMsg1, ResFromStr("ItemEmpty"));
                return;
            }
            if (IsNameNotOK(bdname))
            {
                Error(tbxMsg1, ResFromStr("ItemFormat"));
                return;
            }
            int ix = bdname.IndexOf(NAMESPERATOR);
            if (ix > 0)
            {
                string prefix = bdname.Substring(0, ix);
                string name = bdname.Substring(ix + 1, bdname.Length - ix - 1);
                if (string.IsNullOrWhiteSpace(prefix) || string.IsNullOrWhiteSpace(name))
                {
                    Error(tbxMsg1, ResFromStr("ItemFormat"));
                    return;
                }
            }

            if (bdmin == string.Empty)
            {
                Error(tbxMsg1, ResFromStr("ItemEmpty"));
                return;
            }

            if (bdmax == string.Empty)
            {
                Error(tbxMsg1, ResFromStr("ItemEmpty"));
                return;
            }
            //这里判断tbxMin.Text和tbxMax.Text是否为合法频率（数字，小数等）---------------
            CheckMessage chkMsg = ParasCheck.IsGoodFormat(bdmin, CheckItem.Freq);
            if (!chkMsg.Success)
            {
                Error(tbxMsg1, ResFromStr("ItemFormat"));
                return;
            }

            chkMsg = ParasCheck.IsGoodFormat(bdmax, CheckItem.Freq);
            if (!chkMsg.Success)
            {
                Error(tbxMsg1, ResFromStr("ItemFormat"));
                return;
            }

            // Example: min 900 with max 800, or both 900, fails with ItemCheck.
            if (double.Parse(bdmin) >= double.Parse(bdmax))
            {
                Error(tbxMsg1, ResFromStr("ItemCheck"));
                return;
            }

            //----------------------------------------------------------
            Band bd = new Band();
            bd.Name = bdname;
            bd.Description = bd.Name;
            bd.BandType = BandType.VBand;
            bd.TxMin = double.Parse(bdmin);
            bd.TxMax = double.Parse(bdmax);

            List<Band> bands = devConfig.CurrentBands;

            Band foundBand = bands.Find(obj => obj.Name == bd.Name);
            TreeNode tn = null;
            if (foundBand == null)
            {
                bands.Add(bd);
                VBands2UI(tvwVBands);
                tvwVBands.SelectedNode = GetVBandNode(bd.Name);
                Success(tbxMsg1, ResFromStr("ItemAdd"));
            }
            else
            {
                // An existing band of another type is refused. An existing virtual band is
                // replaced at its index, so band order and tree order stay the same.
                if (foundBand.BandType == BandType.VBand)
                {
                    ix = bands.IndexOf(foundBand);
                    tn = GetVBandNode(foundBand.Name);
                    if (ix >= 0 && tn != null)
                    {
                        bands.Remove(foundBand);
                        bands.Insert(ix, bd);
                        VBands2UI(tvwVBands);
                        tvwVBands.SelectedNode = GetVBandNode(foundBand.Name);
                        Success(tbxMsg1, ResFromStr("ItemUpdate"));
                    }
                }
                else
                {
                    Error(tbxMsg1, "[" + bdname + "] " + ResFromStr("ItemSystem"));
                }
            }
        }

        /// <summary>
        /// Deletes the band named in tbxVBandName unless a pair uses it as F1 or F2.
        /// </summary>
        private void btnDelVBand_Click(object sender, EventArgs e)
        {
            string VBandName = tbxVBandName.Text.Trim();
            var foundBandPair = devConfig.CurrentBandSweepParas.Find(m => m.F1Band == VBandName || m.F2Band == VBandName);
            if (foundBandPair != null)
            {
                Error(tbxMsg1, "[ " + VBandName + " ] " + ResFromStr("ItemUsing"));
                return;
            }

            Band foundBand = devConfig.CurrentBands.Find(m => m.Name == VBandName);
            if (foundBand != null)
            {
                devConfig.CurrentBands.Remove(foundBand);
                VBands2UI(tvwVBands);
                Success(tbxMsg1, ResFromStr("ItemDelete"));
            }
        }


        /// <summary>
        /// Validating handler for the min and max boxes. Cancelling holds focus in the box until it
        /// holds text in a valid frequency format, and the box stays red until then.
        /// </summary>
        private void VBand_Validating(object sender, CancelEventArgs e)
        {
            if (!(sender is TextBox)) return;
            TextBox txtBx = sender as TextBox;
            e.Cancel = string.IsNullOrEmpty(txtBx.Text);
            if (e.Cancel)
            {
                txtBx.BackColor = Color.Red; return;
            }
            CheckMessage cm = ParasCheck.IsGoodFormat(txtBx.Text, CheckItem.Freq);
            e.Cancel = !cm.Success;
            if (cm.Success)
            {
                txtBx.BackColor = SystemColors.Window;
            }
            else
            {
                txtBx.BackColor = Color.Red;
            }

        }
        /// <summary>
        /// Assigns the double-clicked virtual band to the F row selected in tvwBandPairs. Both
        /// selections must be leaves, that is a band rather than a group and an F row rather than a
        /// pair; row index 0 is F1 and 1 is F2.
        /// </summary>
        private void tvwVBands_DoubleClick(object sender, EventArgs e)
        {
            if (tvwBandPairs.SelectedNode == null || tvwVBands.SelectedNode == null) return;
            if (tvwVBands.SelectedNode.GetNodeCount(false) > 0) return;
            if (tvwBandPairs.SelectedNode.GetNodeCount(false) > 0) return;

            string prefix = string.Empty;
            if (tvwBandPairs.SelectedNode.Index == 0)
            {
                prefix = "F1";
            }
            else if (tvwBandPairs.SelectedNode.Index == 1)
            {
                prefix = "F2";
            }

            string VBandName = (tvwVBands.SelectedNode.Parent == null) ?
                tvwVBands.SelectedNode.Text : tvwVBands.SelectedNode.Parent.Text + NAMESPERATOR + tvwVBands.SelectedNode.Text;
            // The row text is rewritten first and parsed back after ':' below; e.g. "F2 : G|C"
            // gives F2Band "G|C".
            tvwBandPairs.SelectedNode.Text = prefix + " : " + VBandName;

            TreeNode node = getBandPairNode(tvwBandPairs, tvwBandPairs.SelectedNode);
            string strBandPairName = node.Parent == null ? node.Text : node.Parent.Text + NAMESPERATOR + node.Text;

            BandSweepPara bdsp = devConfig.CurrentBandSweepParas.Find(obj => obj.Band == strBandPairName);
            if (bdsp != null)
            {
                // The F1 row is the one with a following sibling.
                if (tvwBandPairs.SelectedNode.NextNode != null)
                    bdsp.F1Band = tvwBandPairs.SelectedNode.Text.Split(':')[1].Trim();
                else
                    bdsp.F2Band = tvwBandPairs.SelectedNode.Text.Split(':')[1].Trim();

                // The pair is replaced by a new BandSweepPara built from the updated bands; its
                // name is kept and its IMsStr restored afterwards. Remove followed by Add moves it
                // to the end of the list, so it shows last after the next rebuild.
                string imstr = bdsp.IMsStr;
                #region for strange func.
                //接edit节点的操作, 没有接口，重建节点
                BandSweepPara newObj = new BandSweepPara(bdsp.F1Band, bdsp.F2Band, true,
                  "IM3L,IM3R,IM5L,IM5R,IM2,HD2"); //不能乱传
                newObj.Band = strBandPairName;
                devConfig.CurrentBandSweepParas.Remove(bdsp);
                devConfig.CurrentBandSweepParas.Add(newObj);
                newObj.IMsStr = imstr;
                #endregion
                Success(tbxMsg1, ResFromStr("ItemUpdate"));
            }
        }
        private void tvwVBands_AfterSelect(object sender, TreeViewEventArgs e)
        {
            VBandsDetail2UI(tbxVBandName, tbxMin, tbxMax);
            tbxMsg1.Text = "";
        }


        /// <summary>
        /// Finds a tvwVBands node by full name: a top node for an unprefixed name, or the child
        /// named after '|' under a group with that prefix. Returns null if there is none.
        /// </summary>
        private TreeNode GetVBandNode(string name)
        {
            int ix;
            TreeNode node;
            ix = name.IndexOf(NAMESPERATOR);
            if (ix <= 0)
            {
                for (int i = 0; i < tvwVBands.Nodes.Count; i++)
                {
                    if (tvwVBands.Nodes[i].Text == name)
                    {
                        return tvwVBands.Nodes[i];
                    }
                }
            }
            else
            {
                string prefix = name.Substring(0, ix);
                string tname = name.Substring(ix + 1, name.Length - ix - 1);
                //---------------
                for (int j = 0; j < tvwVBands.Nodes.Count; j++)
                {
                    node = tvwVBands.Nodes[j];
                    int ix1 = node.Nodes.Count;
                    if (node.Text == prefix && ix1 > 0)
                    {
                        for (int k = 0; k < ix1; k++)
                        {
                            if (node.Nodes[k].Text == tname)
                            {
                                return node.Nodes[k];
                            }
                        }
                    }
                }
            }
            return null;
        }

        //提供tvwVBands 默认的F1F2，同名频段下的第一二个节点--------------------
        private void GetFirstSecondNodes(out TreeNode first, out TreeNode second)
        {
            // Picks default F1 and F2 from tvwVBands. F1 is the first leaf, either a top band or
            // the first child of the first node. If that node is a group of two or more, F2 is its
            // second child; otherwise F2 is the first leaf of a later node. Example: [X, G(a, b)]
            // gives X and G/a, while [G(a)] alone leaves F2 null.
            first = null; second = null;
            for (int ix = 0; ix < tvwVBands.Nodes.Count; ix++)
            {
                TreeNode node = tvwVBands.Nodes[ix];
                int count = node.Nodes.Count;
                if (first == null)
                {

                    if (count <= 0)
                        first = node;
                    else
                    {
                        first = node.Nodes[0];
                        if (count >= TWOCHILD)
                        {
                            second = node.Nodes[1];
                        }
                    }
                }
                if (second == null)
                {
                    if (count <= 0)
                        second = node;
                    else
                        second = node.Nodes[0];
                }
                // second is cleared when it was just set to the same node as first, so the loop
                // moves on to the next top node.
                if (second == first)
                    second = null;
                if ((first != null) && (second != null))
                    break;
            }
        }

        #endregion
        #region for tbxMsg1/2

        /// <summary>
        /// Shows a success message in green and calls sm.Save; each add, delete, rename or band
        /// update that succeeds goes through here.
        /// </summary>
        private void Success(TextBox msgControl, string message)
        {
            msgControl.ForeColor = Color.Green;
            msgControl.Text = message;
            sm.Save();
        }


        /// <summary>
        /// Shows an error in red without saving.
        /// </summary>
        private void Error(TextBox msgControl, string message)
        {
            msgControl.ForeColor = Color.Red;
            msgControl.Text = message;
        }
        #endregion












    }
}
