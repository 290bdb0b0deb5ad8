/*
 * Holds a behaviour tree as a Unity asset. Nodes are kept two ways: as a list of top-level roots
 * with child links, and as a flat depth-first list. Every structural edit (add, remove, move)
 * updates the links, rebuilds the flat list through OnHierarchyChanged and raises ModelChanged.
 * The flat list is the member stored through Odin serialization, and after loading the parent and
 * child links are rebuilt from each node's Depth and the list order. At run time Init sets the
 * owner and initialises every node, and FixedUpdate then ticks the roots one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace TorvaRio.BehaviourTree
{
    [CreateAssetMenu(fileName = "TreeData", menuName = "Data/TreeData")]
    [ShowOdinSerializedPropertiesInInspector]
    public class BehaviourTreeData : ScriptableObject, ISerializationCallbackReceiver, ITreeOwner
    {
        /// <summary>
        /// Highest ID handed out so far; 0 means not yet known, which makes GetNewUniqueID scan the
        /// nodes first.
        /// </summary>
        [SerializeField, HideInInspector]
        private int maxID;

        /// <summary>
        /// Buffer that Odin's UnitySerializationUtility writes the OdinSerialize members into and
        /// reads them back from.
        /// </summary>
        [SerializeField, HideInInspector]
        private Sirenix.Serialization.SerializationData serializationData;


        /// <summary>
        /// Flat depth-first list in which each node is followed directly by its whole subtree;
        /// OnHierarchyChanged rebuilds it from rootNodes, so edits made only to this list are lost
        /// at the next rebuild.
        /// </summary>
        [OdinSerialize, HideInEditorMode, HideInPlayMode]
        protected List<ActionNode> nodes = new List<ActionNode>();

        public List<ActionNode> RootNodes => rootNodes;
        /// <summary>
        /// Top-level nodes in tick order; set to null after deserialization so OnHierarchyChanged
        /// refills it from the nodes whose IsRoot is true.
        /// </summary>
        private List<ActionNode> rootNodes = new List<ActionNode>();
        /// <summary>
        /// Scratch list used inside MoveElements to collect parents whose child lists changed; it
        /// is emptied at the end of every move.
        /// </summary>
        private List<ActionNode> dirtyNodes = new List<ActionNode>();

        public List<ActionNode> AllNodes => nodes;

        public ITreeOwner Owner => owner;

        BehaviourTreeData ITreeOwner.TreeData => this;
        UnityEngine.Object ITreeOwner.UnityObject => this;

        /// <summary>
        /// Index of the root FixedUpdate resumes from; once it reaches rootNodes.Count no root is
        /// ticked any more.
        /// </summary>
        int currentChildIndex;
        ITreeOwner owner;

        /// <summary>
        /// The asset itself supplies no variables, so every lookup yields the default of TResult.
        /// </summary>
        TResult ITreeOwner.GetVariable<TResult>(string name) => default;


        public event Action ModelChanged;

        public void OnNodeTick(ActionNode node)
        {
        }

        /// <summary>
        /// Builds a new asset by asking each root to copy itself into the clone and dropping roots
        /// whose copy is null. The copied roots go through AddElements, which fills both the
        /// clone's root list and its flat list; the Count check is needed because AddElements
        /// throws on an empty list.
        /// </summary>
        public BehaviourTreeData Copy()
        {
            var clone = ScriptableObject.CreateInstance<BehaviourTreeData>();
            clone.nodes = new List<ActionNode>();
            clone.rootNodes = new List<ActionNode>();

            clone.name = this.name;
            var clonedRootNodes = new List<ActionNode>();

            //Manually copy the nodes and return a cloned list
            foreach (var r in RootNodes)
            {
                var c = r.Copy(clone);
                if (c != null) clonedRootNodes.Add(c);
            }

            if (clonedRootNodes.Count > 0)
                clone.AddElements(clonedRootNodes, null, 0);

            return clone;
        }

        /// <summary>
        /// Only raises ModelChanged; every structural edit below calls it after rebuilding the flat
        /// list.
        /// </summary>
        public void SetDirty()
        {
            ModelChanged?.Invoke();
        }

        /// <summary>
        /// Gets a new unique node id within this tree.
        /// </summary>
        public int GetNewUniqueID()
        {
            // On first use this takes the largest existing ID. For example, nodes with IDs 3 and 7
            // give maxID 7 and the call returns 8; the next call returns 9 without scanning.
            if (maxID == 0)
            {
                foreach (var node in nodes)
                {
                    if (node.ID >= maxID)
                        maxID = node.ID;
                }
            }

            return ++maxID;
        }


        public void ResetStatus()
        {
            if (rootNodes != null)
            {
                for (var i = 0; i < rootNodes.Count; i++)
                    rootNodes[i].ResetStatus();
            }
        }

        /// <summary>
        /// Stores the owner, which FixedUpdate's error log uses, and initialises every node in the
        /// flat list, not only the roots.
        /// </summary>
        public void Init(ITreeOwner owner, Context context)
        {
            this.owner = owner;
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].Init(context);
            }
        }

        /// <summary>
        /// Ticks roots in order from currentChildIndex and moves on only when the current root
        /// reports Success, so a Running root is ticked again on the next call. Any other status
        /// ends the sequence. With roots A and B, A Success then B Running leaves the index on B;
        /// if B later fails or errors, the index jumps to rootNodes.Count.
        /// </summary>
        public void FixedUpdate()
        {
            Status s = Status.Running;
            while (currentChildIndex < rootNodes.Count)
            {
                var current = rootNodes[currentChildIndex];
                current.OnTick();

                s = current.Status;

                //If we are in the success state then we should continue to the following children!
                if (s == StatusType.Success)
                    currentChildIndex++;
                else
                    break;
            }

            if (s == StatusType.Error)
            {
                // On Error the tree name is appended and the message is logged as an exception
                // with the owner's Unity object as context, which needs Init to have set the
                // owner.
                s.message += $",\nBehavior error. {name}";
                Debug.LogException(new Exception(s.message), Owner.UnityObject);
                currentChildIndex = rootNodes.Count;
            }
            else if (s != StatusType.Running)
                currentChildIndex = rootNodes.Count;
        }

        /// <summary>
        /// Rebuilds the flat list in pre-order from rootNodes using an explicit stack. Pushing
        /// roots and children in reverse makes the first one pop first, so roots A and B, where A
        /// has children C and D, give A, C, D, B. Nodes no longer reachable from a root drop out of
        /// the list.
        /// </summary>
        protected void OnHierarchyChanged()
        {
            // rootNodes is null only after deserialization; it is then recovered from the old flat
            // list before that list is cleared.
            if (rootNodes == null)
            {
                rootNodes = new List<ActionNode>();
                foreach (var node in nodes)
                {
                    if (node.IsRoot)
                        rootNodes.Add(node);
                }
            }

            //So we always start by clearing it!
            nodes.Clear();

            //This is to sort it so the list is ordered with the children directly following the parents!
            Stack<ActionNode> openSet = new Stack<ActionNode>();

            for (int i = rootNodes.Count - 1; i >= 0; i--)
            {
                openSet.Push(rootNodes[i]);
            }

            while (openSet.Count > 0)
            {
                var current = openSet.Pop();
                nodes.Add(current);
                if (current.Children != null && current.Children.Count > 0)
                {
                    for (int i = current.Children.Count - 1; i >= 0; i--)
                    {
                        openSet.Push(current.Children[i]);
                    }
                }
            }
        }

        public int GetIndex(ActionNode node)
        {
            // Position in the flat pre-order list, or -1 when the node is absent.
            return nodes != null ? nodes.IndexOf(node) : -1;
        }

        public int GetParentIndex(ActionNode node)
        {
            // Index among siblings: within rootNodes for a root, otherwise within the parent's
            // Children. Returns -1 for null or when the node is not found.
            if (node == null) return -1;

            if (node.Parent == null)
                return rootNodes.IndexOf(node);

            return node.Parent.Children.IndexOf(node);
        }

        public ActionNode GetNode(int nodeID)
        {
            // Linear search of the flat list by ID; returns null when no node has that ID.
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].ID == nodeID)
                    return nodes[i];
            }

            return null;
        }

        public ActionNode CreateNode(Type type)
        {
            // The node gets a fresh ID but is not placed in the tree until AddElement or
            // AddElements is called.
            return ActionNode.CreateInstance(type, this, GetNewUniqueID());
        }

        private void RemoveElement(ActionNode element)
        {
            // Detaches one node either from its parent, which is then revalidated, or from the
            // roots. Its subtree goes with it, because the flat list is rebuilt from the roots
            // afterwards.
            if (element == null) return;
            var parent = element.Parent;
            if (parent != null)
            {
                parent.Remove(element);
                parent.OnValidate();
            }
            else
            {
                rootNodes.Remove(element);
            }
        }

        public IList<ActionNode> GetNodes(IList<int> elementIDs)
        {
            // The result keeps flat-list order rather than the order of elementIDs, and IDs with
            // no matching node are skipped.
            return nodes.Where(element => elementIDs.Contains(element.ID)).ToArray();
        }

        /// <summary>
        /// Removes elements by their instance Id
        /// </summary>
        public void RemoveElements(IList<int> elementIDs)
        {
            var elements = GetNodes(elementIDs);
            RemoveElements(elements);
        }

        public void RemoveElements(IList<ActionNode> elements)
        {
            // Only the topmost selected nodes are detached; selected descendants leave together
            // with them.
            IList<ActionNode> commonAncestors = FindCommonAncestorsWithinList(elements);
            foreach (var element in commonAncestors)
            {
                RemoveElement(element);
            }

            OnHierarchyChanged();
            SetDirty();
        }

        public IList<ActionNode> FindCommonAncestorsWithinList(IList<ActionNode> elements)
        {
            // Drops each element that ActionNode.IsChildOf matches against the list; a single
            // element is copied back without that check.
            if (elements.Count == 1)
            {
                return new List<ActionNode>(elements);
            }

            var result = new List<ActionNode>(elements);
            result.RemoveAll(g => ActionNode.IsChildOf(g, elements));

            return result;
        }

        /// <summary>
        /// Inserts the nodes under parent at insertPosition, or appends them when it is -1. When
        /// parent is null the nodes are always appended to rootNodes, whatever insertPosition says.
        /// Each node's Parent is then set, the flat list is rebuilt and ModelChanged is raised.
        /// Throws on null or empty input.
        /// </summary>
        public void AddElements(IList<ActionNode> elements, BranchNode parent = null, int insertPosition = -1)
        {
            if (elements == null)
            {
                throw new ArgumentNullException("elements", "elements is null");
            }

            if (elements.Count == 0)
            {
                throw new ArgumentNullException("elements", "elements Count is 0: nothing to add");
            }

            var parentChildren = parent != null ? parent.Children : rootNodes;

            if (insertPosition == -1)
            {
                insertPosition = parentChildren.Count;
            }

            if (parent != null)
            {
                parent.InsertRange(insertPosition, elements);
                parent.OnValidate();
            }
            else
            {
                rootNodes.AddRange(elements);
            }

            foreach (var node in elements)
            {
                node.Parent = parent;
            }

            OnHierarchyChanged();
            SetDirty();
        }

        /// <summary>
        /// Same as AddElements for one node, except that a new root is inserted at insertPosition
        /// instead of appended.
        /// </summary>
        public void AddElement(ActionNode element, BranchNode parent, int insertPosition = -1)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element", "element is null");
            }

            var parentChildren = parent != null ? parent.Children : rootNodes;

            if (insertPosition == -1)
            {
                insertPosition = parentChildren.Count;
            }

            if (parent != null)
            {
                parent.Insert(insertPosition, element);
                parent.OnValidate();
            }
            else
            {
                rootNodes.Insert(insertPosition, element);
            }

            element.Parent = parent;

            OnHierarchyChanged();
            SetDirty();
        }

        public void MoveElements(BranchNode parentElement, int insertionIndex, IList<int> elementIDs)
        {
            // IDs are resolved through GetNodes, so the moved nodes keep flat-list order.
            var elements = GetNodes(elementIDs);
            MoveElements(parentElement, insertionIndex, elements);
        }

        /// <summary>
        /// Reparents nodes under parentElement, or to the roots when it is null, at insertionIndex;
        /// -1 means at the end and anything below -1 throws. Only the topmost selected nodes move,
        /// old and new parents are revalidated after the insert, and then the flat list is rebuilt.
        /// </summary>
        public void MoveElements(BranchNode parentElement, int insertionIndex, IList<ActionNode> elements)
        {
            if (insertionIndex < 0 && insertionIndex != -1)
            {
                throw new ArgumentException(
                    "Invalid input: insertionIndex is -1, client needs to decide what index elements should be reparented at");
            }

            // The target must accept the whole batch; CanHaveChildren receives the count before
            // descendants are filtered out.
            if (parentElement != null && !parentElement.CanHaveChildren(elements.Count))
                throw new ArgumentException(
                    "Invalid input: parentElement can't have children");

            elements = FindCommonAncestorsWithinList(elements);
            var insertedParentOriginalChildList =
                parentElement != null ? parentElement.Children : rootNodes as IList<ActionNode>;

            // Adjust for the fact that when we're moving an element whose parent is the same as
            // the new parent, and is a child of that parent, the list will get shorter once the element
            // is removed, so the insertion index should be adjusted down by 1. This is not an issue
            // when moving an element from a different parent.
            if (insertionIndex != 0)
            {
                if (insertionIndex == -1)
                    insertionIndex = insertedParentOriginalChildList.Count;
                // Example: the target has children A, B, C, D, and A and B move to index 3 (before
                // D). Two moved nodes lie before index 3, so the index becomes 1. After removal
                // the list is C, D, and the result is C, A, B, D.
                int numItemsFromTargetParent = 0;
                for (int i = 0; i < insertionIndex; ++i)
                {
                    if (elements.Contains(insertedParentOriginalChildList[i]))
                        numItemsFromTargetParent++;
                }

                insertionIndex -= numItemsFromTargetParent;
            }

            // Reparent items.
            foreach (var element in elements)
            {
                var oldParent = element.Parent;
                //remove it from its old parent
                if (oldParent != null)
                {
                    oldParent.Remove(element);
                    // The old parent is queued and revalidated after the insert, together with the
                    // new parent.
                    dirtyNodes.Add(oldParent);
                }
                else
                {
                    rootNodes.Remove(element);
                }

                element.Parent = parentElement;
            }

            if (parentElement != null)
            {
                parentElement.InsertRange(insertionIndex, elements);

                //Mark it as dirty so we revalidate the new children
                dirtyNodes.Add(parentElement);
            }
            else
            {
                rootNodes.InsertRange(insertionIndex, elements);
            }

            foreach (var dirty in dirtyNodes)
                dirty.OnValidate();
            // Cleared so that the next move starts with an empty list.
            dirtyNodes.Clear();

            OnHierarchyChanged();
            SetDirty();
        }

        /// <summary>
        /// Gets the parent node hierarchy of an Element.
        /// </summary>
        public IList<int> GetAncestors(int id)
        {
            // Walks Parent links upward, so the nearest parent comes first and the root last; the
            // result is empty for a root or an unknown ID.
            List<int> outAncestorIDs = new List<int>();
            var node = GetNode(id);

            if (node != null)
            {
                while (node.Parent != null)
                {
                    outAncestorIDs.Add(node.Parent.ID);
                    node = node.Parent;
                }
            }

            return outAncestorIDs;
        }

        public IList<int> GetDescendantsThatHaveChildren(int id)
        {
            // Returns the IDs of the given node and of every node below it that has children;
            // empty when the ID is unknown.
            var rootNode = GetNode(id);

            if (rootNode != null)
                return GetParentsBelowStackBased(rootNode);

            return new List<int>();
        }

        /// <summary>
        /// Node depth-first search excluding leaf nodes.
        /// </summary>
        /// <returns>list of depth-first node IDs excluding leaf nodes</returns>
        private IList<int> GetParentsBelowStackBased(ActionNode searchFromThis)
        {
            // The start node is included if it has children. Children are pushed in forward order,
            // so the last child is visited first: a root R with branch children X then Y gives R,
            // then Y's branches, then X's.
            Stack<ActionNode> stack = new Stack<ActionNode>();
            stack.Push(searchFromThis);
            List<int> elements = new List<int>();
            while (stack.Count > 0)
            {
                var item = stack.Pop();
                if (item.HasChildren)
                {
                    elements.Add(item.ID);

                    foreach (var node in item.Children)
                    {
                        stack.Push(node);
                    }
                }
            }

            return elements;
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // Odin writes the OdinSerialize members, such as nodes, into serializationData so that
            // Unity can store them.
            UnitySerializationUtility.SerializeUnityObject(this, ref serializationData);
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            // Restores the flat list, then rebuilds parent and child links and the root list from
            // it.
            UnitySerializationUtility.DeserializeUnityObject(this, ref serializationData);

            if (nodes == null) nodes = new List<ActionNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                if (node == null)
                {
                    // Null entries are removed; decrementing i makes the loop recheck the slot
                    // that the next entry moves into.
                    nodes.RemoveAt(i--);
                }
                else
                {
                    node.Init(this, -1);
                }
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                if (!(nodes[i] is BranchNode parent))
                    continue;

                // In pre-order, a branch's children are the later entries one level deeper, up to
                // the first entry at its own depth or shallower. Depths 0 A, 1 B, 2 C, 1 D, 0 E
                // give A the children B and D, and B the child C.
                var currentDepth = parent.Depth;
                int children = 0;

                // Get the number of children!
                for (int j = i + 1; j < nodes.Count; j++)
                {
                    if (nodes[j].Depth == currentDepth + 1)
                    {
                        children++;
                    }

                    if (nodes[j].Depth <= currentDepth)
                    {
                        break;
                    }
                }

                // A first pass counts the children to size the list; the second pass assigns
                // Parent and collects them.
                var compositeList = new List<ActionNode>(children);

                if (children != 0)
                {
                    children = 0;
                    for (int j = i + 1; j < nodes.Count; j++)
                    {
                        if (nodes[j].Depth == currentDepth + 1)
                        {
                            nodes[j].Parent = parent;
                            compositeList.Add(nodes[j]);
                            children++;
                        }
                        else if (nodes[j].Depth <= currentDepth)
                        {
                            break;
                        }
                    }
                }

                parent.SetChildren(compositeList);
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                node.OnValidate();
            }

            // Null forces OnHierarchyChanged to rebuild the roots from IsRoot before it reorders
            // the flat list.
            rootNodes = null;

            OnHierarchyChanged();
        }

        /// <summary>
        /// Quick way to revalidate nodes in the Tree.
        /// </summary>
        [ContextMenu("Validate")]
        private void Validate()
        {
            // Runs OnValidate on every node in the flat list.
            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                node.OnValidate();
            }
        }
    }
}
