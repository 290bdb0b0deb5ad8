/*
 * Tests the context's registry: adding a SampleManager component makes it both the context's
 * ISample and a member of the IManager list, repeated Init calls run OnInit only once, and after
 * destroy plus a frame step both entries are gone. A second Context component deactivates itself,
 * leaves the first as Instance, and is destroyed after a step.
 */
using TorvaRio;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ContextTests
    {
        public interface ISample
        {
        }

        public class SampleManager : Manager<ISample>, ISample
        {
            public int inits;

            protected override void OnInit(Context context)
            {
                inits++;
            }
        }

        [Fact]
        public void ManagerRegistersOnAwakeAndLeavesOnDestroy()
        {
            var context = TestUtil.NewContext();
            var managers = context.RegisterGameObjectType<IManager>();

            // The asserts right after AddComponent show that registration needs no frame step.
            var manager = new GameObject("Manager").AddComponent<SampleManager>();

            Assert.Same(manager, context.Get<ISample>());
            Assert.Contains(manager, managers);

            IManager handle = manager;
            handle.Init(context);
            // The second Init call must be ignored, which the counter of 1 checks.
            handle.Init(context);
            Assert.Equal(1, manager.inits);
            Assert.True(handle.IsInit);

            Object.Destroy(manager.gameObject);
            // Object.Destroy only takes effect at the end of a frame, so a step is needed before
            // checking removal.
            Engine.Step();

            Assert.Null(context.GetOrNull<ISample>());
            Assert.Empty(managers);
        }

        [Fact]
        public void ASecondContextRemovesItself()
        {
            var first = TestUtil.NewContext();
            var second = new GameObject("Second").AddComponent<Context>();

            Assert.Same(first, Context.Instance);
            Assert.False(second.gameObject.activeSelf);
            Engine.Step();
            // Unity's overloaded == reports a destroyed object as null even though the C#
            // reference remains, which Assert.Null would not detect.
            Assert.True(second == null);
        }
    }
}
