// Stand-in: a plain in-memory chart for the charting host program that loads the chart layout
// extension (namespaces Interop.i2NotebookData and i2.Notebook.Internal.Models), which can't be
// had here. It keeps ends, links, corners and groups, and hands out one object per item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using i2.Notebook.Internal.Models;

namespace Interop.i2NotebookData
{
    /// <summary>
    /// A chart: its ends, links and groups, and the model over them.
    /// </summary>
    public class LNChart
    {
        private readonly ChartModel mModel = new ChartModel();
        private readonly List<LNEnd> mEnds = new List<LNEnd>();
        private readonly List<LNLink> mLinks = new List<LNLink>();

        public IEnumerable<LNEnd> Ends
        {
            get { return mEnds; }
        }

        public IEnumerable<LNLink> Links
        {
            get { return mLinks; }
        }

        internal IChartModel Model
        {
            get { return mModel; }
        }

        /// <summary>
        /// Adds an end with its anchor at x, y and its extent at left, top with the given size.
        /// </summary>
        public LNEnd AddEnd(int id, string typeName, string label, int x, int y, int left, int top, int width, int height)
        {
            var model = new EndModel(mModel, id, typeName, label);
            var end = new LNEnd(model, x, y, left, top, width, height);
            mModel.AddEnd(model);
            mEnds.Add(end);
            return end;
        }

        /// <summary>
        /// Adds a link from end1 to end2.
        /// </summary>
        public LNLink AddLink(int id, LNEnd end1, LNEnd end2, LinkDirection direction)
        {
            var model = new LinkModel(id, end1.Model, end2.Model, direction);
            var link = new LNLink(model, end1);
            mModel.AddLink(model);
            mLinks.Add(link);
            return link;
        }

        /// <summary>
        /// Groups the given ends.
        /// </summary>
        public LNGroup AddGroup(params LNEnd[] members)
        {
            return new LNGroup(members);
        }
    }

    /// <summary>
    /// The chart as the layout code is handed it.
    /// </summary>
    public class LNChart6 : LNChart
    {
    }

    /// <summary>
    /// A chart item that can belong to a group.
    /// </summary>
    public abstract class LNGroupableItem
    {
        public LNGroup Group { get; internal set; }

        public bool IsGrouped
        {
            get { return Group != null; }
        }

        /// <summary>The members of the item's group.</summary>
        public IEnumerable SiblingMembers
        {
            get { return IsGrouped ? Group.Members : new LNEnd[0]; }
        }
    }

    /// <summary>
    /// An end on the chart: an anchor point and an extent, which need not start at the anchor.
    /// </summary>
    public class LNEnd : LNGroupableItem
    {
        private int mLeft;
        private int mTop;
        private readonly int mWidth;
        private readonly int mHeight;

        internal LNEnd(EndModel model, int x, int y, int left, int top, int width, int height)
        {
            Model = model;
            model.End = this;
            X = x;
            Y = y;
            mLeft = left;
            mTop = top;
            mWidth = width;
            mHeight = height;
        }

        public EndModel Model { get; private set; }

        public int Id
        {
            get { return Model.ItemId; }
        }

        public bool Selected { get; set; }
        public int X { get; private set; }
        public int Y { get; private set; }

        public void GetExtent(ref int x, ref int y, ref int width, ref int height)
        {
            x = mLeft;
            y = mTop;
            width = mWidth;
            height = mHeight;
        }

        /// <summary>Moves the anchor to x, y; the extent keeps its offset from it.</summary>
        public void Move(int x, int y)
        {
            mLeft += x - X;
            mTop += y - Y;
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// A group of ends.
    /// </summary>
    public class LNGroup
    {
        private readonly List<LNEnd> mMembers;

        internal LNGroup(IEnumerable<LNEnd> members)
        {
            mMembers = new List<LNEnd>(members);
            foreach (LNEnd end in mMembers)
                end.Group = this;
        }

        public IEnumerable<LNEnd> Members
        {
            get { return mMembers; }
        }

        /// <summary>The union of the members' extents.</summary>
        public void GetExtent(ref int x, ref int y, ref int width, ref int height)
        {
            int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
            foreach (LNEnd end in mMembers)
            {
                int l = 0, t = 0, w = 0, h = 0;
                end.GetExtent(ref l, ref t, ref w, ref h);
                left = Math.Min(left, l);
                top = Math.Min(top, t);
                right = Math.Max(right, l + w);
                bottom = Math.Max(bottom, t + h);
            }
            x = left;
            y = top;
            width = right - left;
            height = bottom - top;
        }

        /// <summary>Moves all members alike so that the extent's top left lands on x, y.</summary>
        public void Move(int x, int y)
        {
            int left = 0, top = 0, width = 0, height = 0;
            GetExtent(ref left, ref top, ref width, ref height);
            foreach (LNEnd end in mMembers)
                end.Move(end.X + x - left, end.Y + y - top);
        }
    }

    /// <summary>
    /// A link on the chart, with its corners in order from its first end.
    /// </summary>
    public class LNLink
    {
        private readonly List<LNCorner> mCorners = new List<LNCorner>();

        internal LNLink(LinkModel model, LNEnd end1)
        {
            Model = model;
            model.Link = this;
            End1 = end1;
        }

        public LinkModel Model { get; private set; }
        public LNEnd End1 { get; private set; }

        public int CornerCount
        {
            get { return mCorners.Count; }
        }

        public LNCorner get_Corner(int index)
        {
            return mCorners[index];
        }

        public void DeleteCorner(int index)
        {
            mCorners.RemoveAt(index);
        }

        public void AddCorner(int x, int y)
        {
            mCorners.Add(new LNCorner(x, y));
        }
    }

    /// <summary>
    /// A bend point of a link.
    /// </summary>
    public class LNCorner
    {
        public LNCorner(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
    }
}

namespace i2.Notebook.Internal.Models
{
    /// <summary>How an end is drawn.</summary>
    public enum Representation
    {
        Icon,
        Box,
        Circle,
        TextBlock,
        Shadow
    }

    /// <summary>Which way a link points.</summary>
    public enum LinkDirection
    {
        None,
        AtoB,
        BtoA,
        Both
    }

    /// <summary>
    /// An item of the chart model.
    /// </summary>
    public class ChartItemModel
    {
        public ChartItemModel(int itemId)
        {
            ItemId = itemId;
        }

        public int ItemId { get; private set; }
    }

    /// <summary>
    /// The model of an end.
    /// </summary>
    public class EndModel : ChartItemModel
    {
        internal EndModel(IChartModel chartModel, int id, string typeName, string label) : base(id)
        {
            ChartModel = chartModel;
            TypeName = typeName;
            Label = label;
            IsVisible = true;
            Links = new List<LinkModel>();
            AttributeInstances = new List<AttributeInstanceModel>();
        }

        public IChartModel ChartModel { get; private set; }
        public string Label { get; set; }
        public bool IsVisible { get; set; }
        public bool IsOrdered { get; set; }
        public Representation Representation { get; set; }
        public List<LinkModel> Links { get; private set; }
        public List<AttributeInstanceModel> AttributeInstances { get; private set; }
        internal string TypeName { get; private set; }
        internal Interop.i2NotebookData.LNEnd End { get; set; }
    }

    /// <summary>
    /// The model of a link between two ends.
    /// </summary>
    public class LinkModel : ChartItemModel
    {
        internal LinkModel(int id, EndModel endA, EndModel endB, LinkDirection direction) : base(id)
        {
            EndA = endA;
            EndB = endB;
            Direction = direction;
            IsVisible = true;
            endA.Links.Add(this);
            if (endB != endA)
                endB.Links.Add(this);
        }

        public EndModel EndA { get; private set; }
        public EndModel EndB { get; private set; }
        public bool IsVisible { get; set; }
        public LinkDirection Direction { get; set; }
        internal Interop.i2NotebookData.LNLink Link { get; set; }
    }

    /// <summary>
    /// The class of an attribute: its name and the type of its values.
    /// </summary>
    public class AttributeClassModel
    {
        public AttributeClassModel(string name, Type valueType)
        {
            Name = name;
            ValueType = valueType;
        }

        public string Name { get; private set; }
        public Type ValueType { get; private set; }
    }

    /// <summary>
    /// An attribute's value on an end.
    /// </summary>
    public class AttributeInstanceModel
    {
        public AttributeInstanceModel(AttributeClassModel attributeClass, object value)
        {
            AttributeClass = attributeClass;
            Value = value;
        }

        public AttributeClassModel AttributeClass { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>
    /// The ends of a chart model in the order they were added, indexed by id.
    /// </summary>
    public class EndModelCollection : IEnumerable<EndModel>
    {
        private readonly List<EndModel> mEnds = new List<EndModel>();
        private readonly Dictionary<IntPtr, EndModel> mById = new Dictionary<IntPtr, EndModel>();

        public EndModel this[IntPtr id]
        {
            get { return mById[id]; }
        }

        internal void Add(EndModel end)
        {
            mById.Add(new IntPtr(end.ItemId), end);
            mEnds.Add(end);
        }

        public IEnumerator<EndModel> GetEnumerator()
        {
            return mEnds.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The model of a chart.
    /// </summary>
    public interface IChartModel
    {
        EndModelCollection Ends { get; }
        IEnumerable<LinkModel> Links { get; }
    }

    internal class ChartModel : IChartModel
    {
        private readonly EndModelCollection mEnds = new EndModelCollection();
        private readonly List<LinkModel> mLinks = new List<LinkModel>();

        public EndModelCollection Ends
        {
            get { return mEnds; }
        }

        public IEnumerable<LinkModel> Links
        {
            get { return mLinks; }
        }

        internal void AddEnd(EndModel end)
        {
            mEnds.Add(end);
        }

        internal void AddLink(LinkModel link)
        {
            mLinks.Add(link);
        }
    }

    /// <summary>
    /// Ties the chart model to the chart.
    /// </summary>
    public static class ManagedChartUtilities
    {
        public static IChartModel GetChartModel(Interop.i2NotebookData.LNChart chart)
        {
            return chart.Model;
        }

        /// <summary>
        /// The model's links; sorted, links between the same two ends stand together, ordered by
        /// the ids of EndA and EndB.
        /// </summary>
        public static List<LinkModel> GetLinkModels(IChartModel chartModel, bool sorted)
        {
            if (!sorted)
                return new List<LinkModel>(chartModel.Links);
            return chartModel.Links.OrderBy(l => l.EndA.ItemId).ThenBy(l => l.EndB.ItemId).ToList();
        }

        public static Interop.i2NotebookData.LNEnd GetLNEnd(Interop.i2NotebookData.LNChart chart, EndModel end)
        {
            return end.End;
        }

        public static Interop.i2NotebookData.LNLink GetLNLink(Interop.i2NotebookData.LNChart chart, LinkModel link)
        {
            return link.Link;
        }

        public static string GetTypeName(EndModel end)
        {
            return end.TypeName;
        }
    }
}
