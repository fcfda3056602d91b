/*
 * Drives the controller framework directly, without scenes. Each test builds a root Probe through
 * a ControllerFactory over a fresh DiContainer, starts it and adds children below it. Every Probe
 * appends itself to the shared _probes list when the container constructs it, so _probes[0] is the
 * root and later indexes follow creation order. Each Probe records its lifecycle calls and
 * received events in Log. A child's result reaches its parent through a task that finishes only as
 * EngineLoop frames run, and Pump steps those frames.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Infra.Controllers.Core;
using UnityEngine;
using Xunit;
using Zenject;

namespace ColorGarden.Tests
{
    public class ControllerFrameworkTests
    {
        private readonly List<Probe> _probes = new List<Probe>();
        private readonly Probe _root;

        public ControllerFrameworkTests()
        {
            // The frame loop is static, so it is reset before the root is built.
            EngineLoop.Reset();
            var container = new DiContainer();
            // Bound as an instance so the container passes this same list to every Probe
            // constructor.
            container.BindInstance(_probes);
            _root = new ControllerFactory(container).Create<Probe>();
            // Started with no argument, so the root's Log begins with "SetArg " followed by
            // nothing, as the third test expects.
            _root.Start();
        }

        [Fact]
        public void ChildStartsWithItsArgAndItsCompleteReachesTheAwaitingParent()
        {
            Task<OperationResult<string>> result = _root.StartChild(5);
            Probe child = _probes[1];

            Assert.Equal(new[] { "SetArg 5", "AddEventHandlers", "OnStart" }, child.Log);
            child.Finish("done");
            // Complete alone does not finish the parent's task; frames have to run first.
            OperationResult<string> done = Pump(result);

            Assert.True(done.IsCompleted);
            Assert.Equal("done", done.Result);
            Assert.Equal("OnStop", child.Log[3]);
            // A child finishing must not cancel its parent.
            Assert.False(_root.StopToken.IsCancellationRequested);
        }

        [Fact]
        public void StoppingTheParentStopsTheChildWithoutAResult()
        {
            Task<OperationResult<string>> result = _root.StartChild(null);
            Probe child = _probes[1];

            _root.Stop();

            Assert.True(child.StopToken.IsCancellationRequested);
            Assert.Contains("OnStop", child.Log);
            // Pump still gets a finished task here, but its OperationResult reports not completed
            // because the child was stopped rather than completed.
            Assert.False(Pump(result).IsCompleted);
            // A stopped parent hands back an uncompleted result for a new child and, as the count
            // of two shows, builds no new Probe.
            Assert.False(Pump(_root.StartChild(null)).IsCompleted);
            Assert.Equal(2, _probes.Count);
        }

        [Fact]
        public void EventsGoDownToChildrenAndBubbleUpUntilConsumed()
        {
            _root.StartChild(null);
            _probes[1].StartChild(null);
            Probe child = _probes[1];
            Probe grandchild = _probes[2];

            // Sent from the root, the event reaches the child and the grandchild but not the root
            // itself; nothing consumes it yet, so the call returns false.
            Assert.False(_root.Send("down"));
            // Bubbling starts at the sender's parent: "up" reaches the child and then the root,
            // never the grandchild that sent it.
            Assert.False(grandchild.Bubble("up"));
            child.Consumes = true;
            // The child now consumes, so "stop" ends at the child and the root never logs it.
            Assert.True(grandchild.Bubble("stop"));

            Assert.Equal(new[] { "down", "up", "stop" }, child.Log.GetRange(3, 3));
            Assert.Equal("down", grandchild.Log[3]);
            Assert.Equal(new[] { "SetArg ", "AddEventHandlers", "OnStart", "up" }, _root.Log);
        }

        private static OperationResult<string> Pump(Task<OperationResult<string>> task)
        {
            // At most ten frames; the assertion below reports a parent that got nothing within
            // them.
            for (int i = 0; i < 10 && !task.IsCompleted; i++)
            {
                EngineLoop.Step();
            }
            Assert.True(task.IsCompleted, "the awaiting parent got no result");
            return task.Result;
        }

        public class Probe : ControllerWithResultBase<string>
        {
            public readonly List<string> Log = new List<string>();
            public bool Consumes;

            public Probe(List<Probe> probes, ControllerFactory controllerFactory) : base(controllerFactory)
            {
                probes.Add(this);
            }

            public Task<OperationResult<string>> StartChild(object arg)
            {
                return this.CreateAndAddController<Probe, string>(arg);
            }

            public void Finish(string result)
            {
                Complete(result);
            }

            public bool Send(object e)
            {
                return DispatchEvent(e);
            }

            public bool Bubble(object e)
            {
                return DispatchBubblingEvent(e);
            }

            protected override void SetArg(object arg)
            {
                Log.Add("SetArg " + arg);
            }

            protected override void AddEventHandlers()
            {
                Log.Add("AddEventHandlers");
            }

            protected override void OnStart()
            {
                Log.Add("OnStart");
            }

            protected override void OnStop()
            {
                Log.Add("OnStop");
            }

            protected override bool HandleEvent(object e)
            {
                Log.Add((string)e);
                return Consumes;
            }
        }
    }
}
