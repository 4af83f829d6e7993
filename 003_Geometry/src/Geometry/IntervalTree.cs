/*
 * Keeps a doubly linked chain of TreeNode values between a fixed Start and End, with a cursor that
 * each successful search moves so the next one starts near the last hit. Both searches assume
 * values rise along Next. Find returns the last node whose Key is at or below a value, and
 * FindExact returns the node holding a given point. TimelineState pairs a marker with a lock flag.
 */
using System;
using System.Text;

namespace Geometry
{
    public sealed class IntervalTree
    {
        public TreeNode Start;
        protected TreeNode lastAccessed;
        public TreeNode End;

        public IntervalTree(TreeNode start, TreeNode end)
        {
            this.Start = start;
            this.End = end;
            // Starting the cursor at Start gives GetStartNode a node before any search has run.
            this.lastAccessed = start;
            this.Register(start);
            this.Register(end);
        }

        public void Register(TreeNode node)
        {
        }

        public void Unregister(TreeNode node)
        {
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            TreeNode x = Start;
            // Stops at End, not at null, so nodes past End are never printed.
            while (x != End)
            {
                text.Append(x.Point.X).Append(StringTable.ReadString(363));
                x = x.Next;
            }
            text.Append(End.Point.X);
            return text.ToString();
        }



        //*** helper functions ***
        private TreeNode GetStartNode(double value)
        {
            return this.lastAccessed;
        }

        public TreeNode Find(IPoint point)
        {
            return Find(point.X);
        }

        private TreeNode Find(double value)
        {
            TreeNode x = this.GetStartNode(value);
            // Below the cursor, the loop steps back to the first node whose key is at or below the
            // value. With keys 0, 5, 10, the cursor at 10 and a value of 7, it returns 5, or null
            // if the chain runs out.
            if (value < x.Key)
            {
                while ((x = x.Previous) != null)
                {
                    if (value >= x.Key)
                    {
                        this.lastAccessed = x;
                        return x;
                    }
                }
                return null;
            }
            // At or above the cursor, the loop returns the node before the first larger key. A
            // value beyond the last key gives null.
            while ((x = x.Next) != null)
            {
                if (value < x.Key)
                {
                    this.lastAccessed = x.Previous;
                    return x.Previous;
                }
            }
            return null;
        }

        public TreeNode FindExact(IPoint point)
        {
            TreeNode x;
            double value = point.X;
            x = this.GetStartNode(value);
            double start = x.Point.X;
            // With an equal X but a different point, only the two direct neighbours are tried
            // before the exception.
            if (value == start)
            {
                if (point != x.Point)
                {
                    if (point == x.Previous?.Point)
                        x = x.Previous;
                    else if (point == x.Next?.Point)
                        x = x.Next;
                    else
                        throw new Exception(StringTable.ReadString(368));
                }
            }
            else if (value < start)
            {
                while ((x = x.Previous) != null)
                {
                    if (point == x.Point)
                        break;
                }
            }
            else
            {
                while ((x = x.Next) != null)
                {
                    if (point == x.Point)
                        break;
                }
            }
            // If a scan runs off the chain, x is null here; the cursor stays where it was, so the
            // next search still has a start node.
            if (x != null)
                this.lastAccessed = x;
            return x;
        }

    }

    public sealed class TimelineState
    {
        public OrderedPointPair Marker;
        public bool IsLocked;
    }
}
