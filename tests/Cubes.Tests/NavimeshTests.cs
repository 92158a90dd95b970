using System.Linq;
using DRARITEC.Cubes.Navimesh;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class NavimeshTests : GameTest
    {

        [Fact]
        public void ObstaclesFlagTheirCellsAndAClickMovesTheMarker()
        {
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(5.3f, 10f, -2.2f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.transform.localScale = new Vector3(100f, 0.01f, 100f);
            var box = new GameObject("Box").AddComponent<BoxCollider>();
            box.transform.position = new Vector3(2.2f, 20f, 3.2f);
            box.transform.localScale = new Vector3(1.2f, 1f, 1.2f);
            var obstacle = box.gameObject.AddComponent<Obstacle>();
            Set(obstacle, "obstacleColider", box);
            var marker = new GameObject("Marker").transform;
            var holder = new GameObject("Navimesh");
            holder.SetActive(false);
            var navimesh = holder.AddComponent<NavimeshCreator>();
            Set(navimesh, "_currentTransform", marker);

            holder.SetActive(true);

            // Box x 1.6..2.8 lies in cells 101..102 and z 2.6..3.8 in 102..103; one more on each side.
            Assert.Equal(40000, navimesh.Cells.Count);
            var flagged = navimesh.Cells.Values.Where(c => c.Obstacle).Select(c => c.Id).OrderBy(id => id).ToArray();
            Assert.Equal(16, flagged.Length);
            Assert.Contains("100,101", flagged);
            Assert.Contains("103,104", flagged);

            box.transform.position = new Vector3(12.2f, 20f, 3.2f);
            Host.Frame();
            Assert.False(navimesh.Cells["100,101"].Obstacle);
            Assert.True(navimesh.Cells["110,101"].Obstacle);
            Assert.Equal(16, navimesh.Cells.Values.Count(c => c.Obstacle));

            Input.SetMouse(new Vector3(640f, 360f, 0f), true);
            Host.Frame();
            Assert.Equal(new Vector3(5f, 0f, -2f), marker.position);
        }

        [Fact]
        public void AClickOnACellBorderPicksTheCellBeyondItAndOneOffTheGridIsIgnored()
        {
            var log = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (condition, stack, type) => log.Add(type + " " + condition);
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(0.5f, 10f, 0.2f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.transform.localScale = new Vector3(1000f, 0.01f, 1000f);
            var marker = new GameObject("Marker").transform;
            var holder = new GameObject("Navimesh");
            holder.SetActive(false);
            Set(holder.AddComponent<NavimeshCreator>(), "_currentTransform", marker);
            holder.SetActive(true);

            Input.SetMouse(new Vector3(640f, 360f, 0f), true);
            Host.Frame();
            Assert.Equal(new Vector3(1f, 0f, 0f), marker.position);

            Input.SetMouse(new Vector3(640f, 360f, 0f), false);
            Host.Frame();
            camera.transform.position = new Vector3(150f, 10f, 0.2f);
            Input.SetMouse(new Vector3(640f, 360f, 0f), true);
            Host.Frame();
            Assert.Equal(new Vector3(1f, 0f, 0f), marker.position);
            Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
        }
    }
}
