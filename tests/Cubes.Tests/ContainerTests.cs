/*
 * Constructing a DependencyObject subclass fills its [Dependency] properties. Settings comes from
 * the instance registered in Container, even through a private setter. Holder comes from a
 * MonoBehaviour that only exists in the scene and was never registered.
 */
using DRARITEC.Cubes;
using UnityDI;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class ContainerTests : GameTest
    {
        class Settings { }

        class Holder : MonoBehaviour { }

        class Probe : DependencyObject
        {
            [Dependency]
            public Settings Settings { get; private set; }

            [Dependency]
            public Holder Holder { get; set; }
        }

        [Fact]
        public void PlainObjectIsBuiltUpThroughDependencyObject()
        {
            var settings = new Settings();
            Container.RegisterInstance(settings);
            var holder = new GameObject("Holder").AddComponent<Holder>();

            var probe = new Probe();

            Assert.Same(settings, probe.Settings);
            Assert.Same(holder, probe.Holder);
        }
    }
}
