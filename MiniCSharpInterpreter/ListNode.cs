/*
 * Wraps a List<ProgramNode> and forwards every IList member to it unchanged, so a sequence of
 * nodes can travel through code that expects one ProgramNode and then be indexed, counted or
 * enumerated. Callers such as the switch statement enumerate it and cast each item to the element
 * type they expect.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    /// <summary>
    /// An IList wrapper around a list of program nodes, passed around as a single node.
    /// </summary>
    class ListNode : ProgramNode, IList<ProgramNode>
    {
        /// <summary>
        /// Created by both constructors, so it is never null. It holds nodes in insertion order.
        /// </summary>
        private List<ProgramNode> list;

        /// <summary>
        /// Starts the list with this single item, which may itself be null.
        /// </summary>
        public ListNode(ProgramNode item)
        {
            list = new List<ProgramNode>();
            list.Add(item);
        }

        public ListNode()
        {
            list = new List<ProgramNode>();
        }

        public void Add(ProgramNode item)
        {
            list.Add(item);
        }

        #region IList<ProgramNode> Members

        public ProgramNode this[int index]
        {
            get
            {
                // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the
                // inner list.
                return list[index];
            }
            set
            {
                list[index] = value;
            }
        }

        public int IndexOf(ProgramNode item)
        {
            return list.IndexOf(item);
        }

        public void Insert(int index, ProgramNode item)
        {
            list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Contains(ProgramNode item)
        {
            return list.Contains(item);
        }

        public void CopyTo(ProgramNode[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// Always false, so callers may add, insert or remove items freely.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(ProgramNode item)
        {
            return list.Remove(item);
        }

        public IEnumerator<ProgramNode> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// The argument must be a ListNode, or the cast throws InvalidCastException. Its items are
        /// appended in order.
        /// </summary>
        public void AddRange(ProgramNode programNode)
        {
            // Enumerates the other ListNode through its IEnumerable implementation.
            list.AddRange((ListNode)programNode);
        }
    }
}
