/*
 * Checks the behaviour-tree runtime by building small trees whose results show which children ran
 * on which tick. Every test starts with a Trigger and a VariablesStorage on one GameObject. Leaf
 * nodes return fixed statuses, and counter nodes add 1 to a stored float, so the counts show what
 * was ticked. Run calls Init and then Process for the first ticks, and _tree.FixedUpdate drives
 * later ones. A second tree initialised against the same Trigger shares the owner's variables. The
 * last test stores and reloads a tree through its Odin serialization data and checks Copy.
 */
using Sirenix.Serialization;
using TorvaRio;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BehaviourTreeTests
    {
        private readonly Trigger _trigger;
        private readonly VariablesStorage _storage;
        private readonly BehaviourTreeData _tree;

        // The game's Trigger owns the tree: its copy of the tree, filled once it has woken.
        public BehaviourTreeTests()
        {
            TestUtil.NewContext();
            var go = new GameObject("Owner");
            // Components added to an inactive object wake only when it is activated, so treeData
            // is already set when the Trigger wakes.
            go.SetActive(false);
            _storage = go.AddComponent<VariablesStorage>();
            _trigger = go.AddComponent<Trigger>().Set("treeData", ScriptableObject.CreateInstance<BehaviourTreeData>());
            go.SetActive(true);
            _tree = _trigger.TreeData;
        }

        private void Run(int ticks = 1)
        {
            // Init runs on each call, so ticks after a Run in these tests go through
            // _tree.FixedUpdate instead of a second Run.
            _trigger.Init(Context.Instance);
            for (int i = 0; i < ticks; i++)
                _trigger.Process();
        }

        private Comment Leaf(StatusType status, BranchNode parent)
        {
            // With no parent the leaf becomes a root of _tree; with a parent it goes into that
            // parent's tree, which may be a second tree built by the test.
            return (parent?.Tree ?? _tree).Node<Comment>(parent).Set("returnedStatus", status);
        }

        /// <summary> count += 1 on every tick, through a variable named "count". </summary>
        private NumberVariableOperation Counter(BranchNode parent, string variable = "count")
        {
            var node = parent.Tree.Node<NumberVariableOperation>(parent);
            // This only names the variable; the float lives in the owner's storage, which each
            // test fills with _storage.Add before ticking.
            node.Set("firstVariable", FloatVar.CreateVariable(variable));
            node.Set("operationType", VariableOperationType.Add);
            node.Set("secondVariable", FloatVar.CreateConstant(1f));
            return node;
        }

        private float Var(string name) => _storage.Get<FloatVar>(name).Value;

        [Fact]
        public void SequenceStopsAtFailureAndSelectorAtSuccess()
        {
            _storage.Add(FloatVar.CreateVariable("count", 0f));
            var sequence = _tree.Node<Sequence>();
            Counter(sequence);
            Leaf(StatusType.Failure, sequence);
            Counter(sequence);

            Run();

            Assert.Equal(StatusType.Failure, sequence.Status.type);
            // The count is 1 because the sequence stops at the failing leaf and never reaches its
            // second counter.
            Assert.Equal(1f, Var("count"));

            var selectorTree = ScriptableObject.CreateInstance<BehaviourTreeData>();
            var selector = selectorTree.Node<Selector>();
            Leaf(StatusType.Failure, selector);
            Counter(selector);
            Counter(selector);
            // This tree has the same owner, so its counters add to the count already left in
            // storage.
            selectorTree.Init(_trigger, Context.Instance);
            selectorTree.FixedUpdate();

            Assert.Equal(StatusType.Success, selector.Status.type);
            // The count is 2, the 1 left from the sequence plus the selector's first counter; the
            // selector stops at that success and skips its third child.
            Assert.Equal(2f, Var("count"));
        }

        [Fact]
        public void SequenceResumesAtTheRunningChild()
        {
            _storage.Add(FloatVar.CreateVariable("count", 0f));
            _storage.Add(BoolVar.CreateVariable("go", false));
            var sequence = _tree.Node<Sequence>();
            Counter(sequence);
            // Running until "go" becomes true.
            var wait = _tree.Node<ConvertStatus>(sequence).Set("convertFailureTo", StatusType.Running);
            var check = _tree.Node<IsBoolVariableCompare>(wait);
            check.Set("firstVariable", BoolVar.CreateVariable("go")).Set("secondVariable", BoolVar.CreateConstant(true));

            Run(2);
            Assert.Equal(StatusType.Running, sequence.Status.type);
            // After two ticks the count is still 1, because the second tick resumes at the waiting
            // child instead of running the counter again.
            Assert.Equal(1f, Var("count"));

            _storage.Get<BoolVar>("go").Value = true;
            _tree.FixedUpdate();
            Assert.Equal(StatusType.Success, sequence.Status.type);
            // The count stays at 1 because the finishing tick also starts at the waiting child.
            Assert.Equal(1f, Var("count"));
        }

        [Fact]
        public void PrioritySelectorRestartsAndResetsAbandonedChildren()
        {
            _storage.Add(BoolVar.CreateVariable("alarm", false));
            var priority = _tree.Node<PrioritySelector>();
            var alarm = _tree.Node<IsBoolVariableCompare>(priority);
            alarm.Set("firstVariable", BoolVar.CreateVariable("alarm")).Set("secondVariable", BoolVar.CreateConstant(true));
            var idle = Leaf(StatusType.Running, priority);

            Run();
            Assert.Equal(StatusType.Running, idle.Status.type);

            _storage.Get<BoolVar>("alarm").Value = true;
            // This tick the priority selector starts again from its first child, so the now-true
            // alarm check wins over the running idle leaf.
            _tree.FixedUpdate();

            Assert.Equal(StatusType.Success, priority.Status.type);
            // The abandoned idle leaf is put back to Ready instead of staying Running.
            Assert.Equal(StatusType.Ready, idle.Status.type);
        }

        [Fact]
        public void ParallelNodesTickAllChildren()
        {
            _storage.Add(FloatVar.CreateVariable("a", 0f));
            _storage.Add(FloatVar.CreateVariable("b", 0f));
            var parallel = _tree.Node<ParallelSequence>();
            Counter(parallel, "a");
            Counter(parallel, "b");
            Leaf(StatusType.Running, parallel);

            Run(2);

            // The parallel sequence stays Running while one child still runs, even though both
            // counters succeeded.
            Assert.Equal(StatusType.Running, parallel.Status.type);
            // Finished children are not ticked again while the others still run.
            Assert.Equal(1f, Var("a"));
            Assert.Equal(1f, Var("b"));

            var selectorTree = ScriptableObject.CreateInstance<BehaviourTreeData>();
            var any = selectorTree.Node<ParallelSelector>();
            Leaf(StatusType.Failure, any);
            Leaf(StatusType.Success, any);
            selectorTree.Init(_trigger, Context.Instance);
            // One succeeding child is enough for the parallel selector, despite a failing sibling.
            selectorTree.FixedUpdate();
            Assert.Equal(StatusType.Success, any.Status.type);
        }

        [Fact]
        public void RepeatReadsAFunctionForItsTimes()
        {
            _storage.Add(FloatVar.CreateVariable("count", 0f));
            _storage.Add(IntegerVar.CreateVariable("base", 2));
            var repeat = _tree.Node<Repeat>();
            // times = base + 1, with base read from the owner's variables.
            var sum = new IntegerOperation()
                .Set("first", IntegerVar.CreateVariable("base"))
                .Set("operation", NumberOperationType.Add)
                .Set("second", IntegerVar.CreateConstant(1));
            // In the Function state the value comes from the operation each time it is read, here
            // base + 1.
            var times = new IntegerVar { State = VariableState.Function }.Set("function", sum);
            repeat.Set("times", times);
            Counter(repeat);

            Run();

            Assert.Equal(StatusType.Success, repeat.Status.type);
            // The count is 3 (2 + 1): one tick ran the counter three times before Repeat reported
            // Success.
            Assert.Equal(3f, Var("count"));
        }

        [Fact]
        public void ConvertAndSetStatusMapTheChildResult()
        {
            var sequence = _tree.Node<Sequence>();
            var convert = _tree.Node<ConvertStatus>(sequence).Set("convertFailureTo", StatusType.Success);
            Leaf(StatusType.Failure, convert);
            var set = _tree.Node<SetStatus>(sequence).Set("newStatus", StatusType.Failure);
            Leaf(StatusType.Success, set);

            Run();

            Assert.Equal(StatusType.Success, convert.Status.type);
            Assert.Equal(StatusType.Failure, set.Status.type);
            // The sequence passes the converted Success, then fails on SetStatus's forced Failure.
            Assert.Equal(StatusType.Failure, sequence.Status.type);
        }

        [Fact]
        public void VariablesResolveConstantLocalAndGlobal()
        {
            var global = new GameObject("Global");
            // The object is inactive while the global flag is set, so the storage wakes already
            // marked global.
            global.SetActive(false);
            global.AddComponent<VariablesStorage>().Set("global", true);
            global.SetActive(true);
            // level is stored only in the global storage, so the copy below has to find it there.
            global.GetComponent<VariablesStorage>().Add(IntegerVar.CreateVariable("level", 7));
            _storage.Add(IntegerVar.CreateVariable("target", 0));

            var sequence = _tree.Node<Sequence>();
            var copy = _tree.Node<SetIntegerVariable>(sequence);
            copy.Set("variable", IntegerVar.CreateVariable("target")).Set("value", IntegerVar.CreateVariable("level"));
            var compare = _tree.Node<IsIntegerVariableCompare>(sequence);
            compare.Set("first", IntegerVar.CreateVariable("target"))
                .Set("compareType", TorvaRio.Utilities.CompareType.MoreAndEquals)
                .Set("second", IntegerVar.CreateConstant(7));

            Run();

            // A target of 7 shows level was read from the global storage and written into the
            // owner's variable.
            Assert.Equal(7, _storage.Get<IntegerVar>("target").Value);
            Assert.Equal(StatusType.Success, sequence.Status.type);
        }

        [Fact]
        public void AnErrorBubblesUpAndEndsTheTree()
        {
            var sequence = _tree.Node<Sequence>();
            var missing = _tree.Node<IsIntegerVariableCompare>(sequence);
            // No variable named nothing is stored, so evaluating this compare is what raises the
            // error.
            missing.Set("first", IntegerVar.CreateVariable("nothing"));
            // This is a second root after the sequence; it staying Ready below shows the error
            // ended the tree's run.
            var after = Leaf(StatusType.Success, null);

            Run(2);

            Assert.Equal(StatusType.Error, sequence.Status.type);
            // The sequence's message names the failing child by its ID.
            Assert.Contains($"node({missing.ID})", sequence.Status.message);
            Assert.Equal(StatusType.Ready, after.Status.type);
        }

        [Fact]
        public void StoredTreeKeepsItsStructureAndCopiesStayApart()
        {
            var sequence = _tree.Node<Sequence>();
            var repeat = _tree.Node<Repeat>(sequence);
            repeat.Set("times", IntegerVar.CreateConstant(4));
            Leaf(StatusType.Success, repeat);
            Leaf(StatusType.Failure, sequence);
            Leaf(StatusType.Running, null);

            ((ISerializationCallbackReceiver)_tree).OnBeforeSerialize();
            // OnBeforeSerialize fills serializationData; giving that data to a fresh tree and
            // calling OnAfterDeserialize rebuilds its nodes.
            var data = (SerializationData)_tree.Get("serializationData");
            var loaded = ScriptableObject.CreateInstance<BehaviourTreeData>();
            loaded.Set("serializationData", data);
            ((ISerializationCallbackReceiver)loaded).OnAfterDeserialize();

            Assert.Equal(2, loaded.RootNodes.Count);
            var root = Assert.IsType<Sequence>(loaded.RootNodes[0]);
            Assert.Equal(2, root.Children.Count);
            var loadedRepeat = Assert.IsType<Repeat>(root.Children[0]);
            // The name carries the stored times of 4.
            Assert.Equal("Repeat 4", loadedRepeat.Name);
            Assert.Single(loadedRepeat.Children);
            // Depth counts from 0 at a root: the sequence is 0, the repeat 1 and its leaf 2.
            Assert.Equal(2, loadedRepeat.Children[0].Depth);

            var copy = loaded.Copy();
            // Five nodes: the sequence, the repeat, the repeat's leaf, the sequence's failure leaf
            // and the running root leaf.
            Assert.Equal(5, copy.AllNodes.Count);
            // Nodes in the copy refer to the copy as their tree, not to the loaded one.
            Assert.Same(copy, copy.AllNodes[3].Tree);
            // Copying left the loaded tree's sequence with its two children.
            Assert.Equal(2, root.Children.Count);
            Assert.Empty(ScriptableObject.CreateInstance<BehaviourTreeData>().Copy().RootNodes);
            var lone = _tree.Node<Repeat>();
            // A node refuses itself as a child, and Add reports that with false.
            Assert.False(lone.Add(lone));
        }
    }
}
