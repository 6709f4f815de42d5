/*
 * Packs components into a rectangle that starts at the first component's size and grows right or
 * down as needed, steering toward DesiredAspectRatio. Free space is a binary tree of Node
 * rectangles rooted at mRoot: placing a component marks a free node used and splits off a strip
 * below it and a strip to its right. When no free node fits, GrowNode wraps the current root in a
 * larger one with a new strip alongside and places the component there. mRoot is reset at the
 * start of each Mapping call and shared by the helper methods during it.
 */
using System.Collections.Generic;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
    public class MapperGrowingRectangle<TMapping>
        : IComponentMapper<TMapping>
        where TMapping : class, IComponentMapping, new()
    {
        private Node mRoot;

        public double DesiredAspectRatio { get; private set; }
        public bool FixedComponentOrder { get; private set; }

        public MapperGrowingRectangle(double desiredAspectRatio)
            : this(desiredAspectRatio, true)
        {
        }

        public MapperGrowingRectangle(double desiredAspectRatio, bool fixedComponentOrder)
        {
            DesiredAspectRatio = desiredAspectRatio;
            FixedComponentOrder = fixedComponentOrder;
        }

        public TMapping Mapping(IEnumerable<IComponentInfo> compInfos)
        {
            var sortedInfos = compInfos;
            if (!FixedComponentOrder)
            {
                sortedInfos = MapperUtilities.OrderComponentsHighestFirst(compInfos);
            }

            // The first component sizes the root exactly, so the loop below finds that root free
            // and places the first component at 0, 0.
            mRoot = null;
            foreach (var compInfo in sortedInfos)
            {
                mRoot = new Node(compInfo.Width, compInfo.Height);
                break;
            }

            // An empty input leaves mRoot null and returns null rather than an empty mapping.
            if (mRoot == null)
            {
                return null;
            }

            var answer = new TMapping();
            foreach (var compInfo in sortedInfos)
            {
                // Placement is first fit: the first free node found in a right-then-down search
                // that is at least as wide and as tall as the component takes it at its top-left
                // corner.
                Node slot = FindNode(mRoot, compInfo.Width, compInfo.Height);
                if (slot != null)
                {
                    slot = SplitNode(slot, compInfo.Width, compInfo.Height);
                }
                else
                {
                    slot = GrowNode(compInfo.Width, compInfo.Height);
                }
                var mappedCompInfo = new MappedComponentInfo(slot.X, slot.Y, compInfo);
                answer.AddMappedComponent(mappedCompInfo);
            }

            return answer;
        }

        private Node FindNode(Node root, double w, double h)
        {
            // A used node's own area is occupied, so only its two child strips are searched, the
            // right strip first.
            if (root.Used)
            {
                var node = FindNode(root.Right, w, h);
                if (node == null)
                {
                    node = FindNode(root.Down, w, h);
                }
                return node;
            }
            else if ((w <= root.W) && (h <= root.H))
            {
                return root;
            }
            else
            {
                return null;
            }
        }

        private Node SplitNode(Node node, double w, double h)
        {
            node.Used = true;
            // Example: a free 100x80 node at 0,0 taking a 60x30 component leaves a Down strip at
            // 0,30 sized 100x50 and a Right strip at 60,0 sized 40x30. A strip can have zero width
            // or height and then fits only zero-size components.
            node.Down = new Node(node.X, node.Y + h, node.W, node.H - h);
            node.Right = new Node(node.X + w, node.Y, node.W - w, h);
            return node;
        }

        private Node GrowNode(double w, double h)
        {
            // A component wider and taller than the root fits neither strip, so the root first
            // takes its height, leaving the space below the old root unused, and grows right.
            if (w > mRoot.W && h > mRoot.H)
            {
                mRoot.H = h;
            }

            // Growing down adds a strip as wide as the root, so it only fits a component no wider
            // than the root; growing right likewise needs the component no taller than the root.
            var canGrowDown = (w <= mRoot.W);
            var canGrowRight = (h <= mRoot.H);

            // Growing right is preferred when the new width stays at or under DesiredAspectRatio
            // times the height, and growing down when the new height keeps the width at or above
            // that ratio times the height. Example: ratio 1, root 100x100, component 50x40:
            // neither holds (150 > 100, 140 > 100), so the fallback grows right to 150x100.
            var shouldGrowRight = canGrowRight && (DesiredAspectRatio * mRoot.H) >= (mRoot.W + w);
            var shouldGrowDown = canGrowDown && (mRoot.W >= DesiredAspectRatio * (mRoot.H + h));

            Node answer = null;
            if (shouldGrowRight)
            {
                answer = GrowRight(w, h);
            }
            else if (shouldGrowDown)
            {
                answer = GrowDown(w, h);
            }
            else if (canGrowRight)
            {
                answer = GrowRight(w, h);
            }
            else if (canGrowDown)
            {
                answer = GrowDown(w, h);
            }
            // answer stays null when neither direction can hold the component.
            return answer;
        }

        private Node GrowRight(double w, double h)
        {
            // The new root is Used, with the old root as its Down child and this full-height strip
            // at x equal to the old width as its Right child, so the search below tries the new
            // strip first.
            Node right = new Node(mRoot.W, 0, w, mRoot.H);
            mRoot = new Node(true, 0, 0, mRoot.W + w, mRoot.H, mRoot, right);

            Node slot = FindNode(mRoot, w, h);
            if (slot != null)
            {
                return SplitNode(slot, w, h);
            }

            return null;
        }

        private Node GrowDown(double w, double h)
        {
            Node down = new Node(0, mRoot.H, mRoot.W, h);
            // Here the old root sits in the Right slot and the full-width strip at y equal to the
            // old height in Down, so the search tries the old tree first, which found no fit
            // before growing, and then the new strip.
            mRoot = new Node(true, 0, 0, mRoot.W, mRoot.H + h, down, mRoot);

            Node slot = FindNode(mRoot, w, h);
            if (slot != null)
            {
                return SplitNode(slot, w, h);
            }

            return null;
        }

        /// <summary>
        /// Fields are public and changed in place: X and Y are the top-left corner within the
        /// packed area, W and H the size, and a Used node is occupied, with Right and Down holding
        /// the space left beside and below it.
        /// </summary>
        private class Node
        {
            public bool Used;
            public double W;
            public double H;
            public double X;
            public double Y;
            public Node Right;
            public Node Down;

            public Node()
                : this(false, 0.0, 0.0, 0.0, 0.0, null, null)
            {
            }

            public Node(double w, double h)
                : this(false, 0.0, 0.0, w, h, null, null)
            {
            }

            public Node(double x, double y, double w, double h)
                : this(false, x, y, w, h, null, null)
            {
            }

            public Node(bool used, double x, double y, double w, double h, Node down, Node right)
            {
                Used = used;
                X = x;
                Y = y;
                W = w;
                H = h;
                Down = down;
                Right = right;
            }
        }
    }
}
