using System.Collections.Generic;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.RayCaster;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Npc;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class CoreTests
    {
        [Fact]
        public void TaskQueueRunsOneTaskAFrameWaitsAndPauses()
        {
            using (var play = new Play())
            {
                new GameObject("EnterPoint");
                FrameCreator.Init();
                var frames = new List<string>();
                bool open = false;
                var tasks = new TaskExecutor();
                tasks.AddInstantTask(new TaskAction(() => frames.Add("a" + Time.frameCount)));
                tasks.AddInstantTask(new TaskAction(() => frames.Add("b" + Time.frameCount)));
                tasks.AddTask(new TaskFunction(() => open));
                tasks.Pause(3);
                tasks.AddInstantTask(new TaskAction(() => frames.Add("c" + Time.frameCount)));
                play.Frames(10);
                Assert.Equal(new[] { "a1", "b2" }, frames);
                open = true;
                play.Frames(10);
                Assert.Equal(new[] { "a1", "b2", "c15" }, frames);
            }
        }

        [Fact]
        public void TimerFiresOnceOrRepeatsUntilRemoved()
        {
            int once = 0, repeated = 0;
            System.Action count = () => repeated++;
            var single = new TimerCustom();
            single.InitTimer(3, () => once++, true);
            var loop = new TimerCustom();
            loop.InitTimer(3, count, false);
            for (int i = 0; i < 9; i++) { single.ProcessTimer(); loop.ProcessTimer(); }
            Assert.Equal(1, once);
            Assert.Equal(3, repeated);
            loop.RemoveCustomAction(count);
            for (int i = 0; i < 6; i++) loop.ProcessTimer();
            Assert.Equal(3, repeated);
        }

        [Fact]
        public void LineOfSightIsBlockedByAWallOnTheMask()
        {
            using (new Play())
            {
                var target = new GameObject("Npc") { layer = 9 };
                target.transform.position = new Vector3(100, 0, 0);
                target.AddComponent<BoxCollider>().size = new Vector3(20, 40, 10);
                Assert.True(RaycastHelper.RaycastPingOneObject(Vector3.zero, target.transform.position, target.transform, 6656));
                var wall = new GameObject("Wall") { layer = 10 };
                wall.transform.position = new Vector3(50, 0, 0);
                wall.AddComponent<BoxCollider>().size = new Vector3(5, 100, 10);
                Assert.False(RaycastHelper.RaycastPingOneObject(Vector3.zero, target.transform.position, target.transform, 3072 | 512));
                Assert.True(RaycastHelper.RaycastPingOneObject(Vector3.zero, target.transform.position, target.transform, 512));
            }
        }
    }
}
