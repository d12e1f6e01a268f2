// Stand-in for the Janus.Windows edit controls and explorer bar the program uses: EditBox (a TextBox),
// UIButton (a Button), UIComboBox (a ComboBox), ExplorerBar (a TreeView of groups and items), and the
// namespaces the program only imports.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Janus.Windows.UI
{
    public enum VisualStyle { Office2003, Office2007, Office2010 }
}

namespace Janus.Windows.GridEX.EditControls
{
    public class EditBox : TextBox
    {
        public Janus.Windows.GridEX.VisualStyle VisualStyle
        {
            set => BorderStyle = value == Janus.Windows.GridEX.VisualStyle.Office2003 ? BorderStyle.FixedSingle : BorderStyle.Fixed3D;
        }

        public Janus.Windows.GridEX.TextAlignment TextAlignment
        {
            set => TextAlign = HorizontalAlignment.Left;
        }
    }
}

namespace Janus.Windows.EditControls
{
    public enum ComboStyle { DropDownList }

    public class UIButton : Button
    {
        Icon icon;

        /// <summary>Office2007 is drawn highlighted (the program marks the active choice with it).</summary>
        public Janus.Windows.UI.VisualStyle VisualStyle
        {
            set
            {
                FlatStyle = FlatStyle.Flat;
                BackColor = value == Janus.Windows.UI.VisualStyle.Office2007 ? Color.FromArgb(255, 223, 140)
                    : value == Janus.Windows.UI.VisualStyle.Office2010 ? Color.FromArgb(221, 236, 254) : SystemColors.Control;
            }
        }

        public Icon Icon
        {
            get => icon;
            set
            {
                icon = value;
                Image = value?.ToBitmap();
                ImageAlign = ContentAlignment.MiddleLeft;
                TextImageRelation = TextImageRelation.ImageBeforeText;
            }
        }
    }

    public class UIFormatStyle
    {
        public int Alpha { get; set; }
    }

    public class UIComboBoxItem
    {
        public string Text { get; set; }
        /// <summary>A separator shows as a line.</summary>
        public bool IsSeparator { get; set; }
        public UIFormatStyle FormatStyle { get; } = new UIFormatStyle();
        public override string ToString() => IsSeparator ? "────────" : Text;
    }

    /// <summary>Items are UIComboBoxItem; Items.AddRange takes a UIComboBoxItem[].</summary>
    public class UIComboBox : ComboBox
    {
        /// <summary>
        /// The value is not read, so every style only makes the box flat, whereas Janus draws each
        /// visual style in its own colours.
        /// </summary>
        public Janus.Windows.UI.VisualStyle VisualStyle { set => FlatStyle = FlatStyle.Flat; }

        public ComboStyle ComboStyle { set => DropDownStyle = ComboBoxStyle.DropDownList; }

        /// <summary>With DropDownList, setting selects the item with that text, or none if no item has it.</summary>
        public override string Text
        {
            get => base.Text;
            set
            {
                if (DropDownStyle == ComboBoxStyle.DropDownList) SelectedIndex = FindStringExact(value ?? "");
                else base.Text = value;
            }
        }

        public event EventHandler SelectedItemChanged;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectedItemChanged?.Invoke(this, e);
        }
    }
}

namespace Janus.Windows.ExplorerBar
{
    public delegate void ItemEventHandler(object sender, ItemEventArgs e);

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(ExplorerBarItem item) { Item = item; }
        public ExplorerBarItem Item { get; }
    }

    /// <summary>Groups are top-level nodes, items their children; ImageList gives the item images.</summary>
    public class ExplorerBar : TreeView
    {
        public ExplorerBar() { Groups = new ExplorerBarGroupCollection(this); }
        public ExplorerBarGroupCollection Groups { get; }
        public event ItemEventHandler ItemClick;

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (e.Node.Tag is ExplorerBarItem i) ItemClick?.Invoke(this, new ItemEventArgs(i));
        }
    }

    public class ExplorerBarGroupCollection
    {
        readonly ExplorerBar bar;
        readonly List<ExplorerBarGroup> list = new List<ExplorerBarGroup>();
        internal ExplorerBarGroupCollection(ExplorerBar b) { bar = b; }

        public ExplorerBarGroup this[string key] => list.FirstOrDefault(g => g.Key == key);

        public ExplorerBarGroup Add(ExplorerBarGroup group)
        {
            list.Add(group);
            bar.Nodes.Add(group.Node);
            return group;
        }
    }

    public class ExplorerBarGroup
    {
        internal readonly TreeNode Node = new TreeNode();
        public ExplorerBarGroup() { Items = new ExplorerBarItemCollection(Node); }
        public string Key { get; set; }
        public string Text { get => Node.Text; set => Node.Text = value; }
        public ExplorerBarItemCollection Items { get; }

        public bool Expanded
        {
            get => Node.IsExpanded;
            set { if (value) Node.Expand(); else Node.Collapse(); }
        }
    }

    public class ExplorerBarItemCollection
    {
        readonly TreeNode node;
        internal ExplorerBarItemCollection(TreeNode n) { node = n; }

        public ExplorerBarItem Add(ExplorerBarItem item)
        {
            // Text and ImageIndex are copied into a new node when the item is added. Setting them
            // on the item afterwards changes nothing on screen, unlike Janus, where the item
            // redraws with its new text and image.
            node.Nodes.Add(new TreeNode(item.Text, item.ImageIndex, item.ImageIndex) { Tag = item });
            return item;
        }

        public void Clear() => node.Nodes.Clear();
    }

    public class ExplorerBarItem
    {
        public ExplorerBarItem() { }
        public ExplorerBarItem(string text, int imageIndex) { Text = text; ImageIndex = imageIndex; }
        public string Text { get; set; }
        public int ImageIndex { get; set; } = -1;
        public string Key { get; set; }
        public object Tag { get; set; }
    }

    /// <summary>Panel for the controls shown in a group.</summary>
    public class ExplorerBarContainerControl : Panel { }
}

namespace Janus.Windows.CalendarCombo { internal class Placeholder { } }
namespace Janus.Windows.UI.Dock { internal class Placeholder { } }
namespace Janus.Windows.UI.Tab { internal class Placeholder { } }
namespace Janus.Windows.UI.StatusBar { internal class Placeholder { } }
namespace Janus.Windows.UI.TabbedMdi { internal class Placeholder { } }
namespace Janus.Windows.UI.CommandBars { internal class Placeholder { } }
namespace Janus.Windows.Common { internal class Placeholder { } }
