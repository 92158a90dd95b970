/*
 * Keeps registered world objects (reaction bubbles, dream maps) turned to the camera: each frame
 * they take the camera's rotation. Objects destroyed since the last frame are dropped.
 */
using System.Collections.Generic;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.Environment
{
    public class FaceCameraController : SceneObject
    {
        [Dependency]
        public Camera Camera { get; private set; }

        private readonly List<Transform> _objects = new List<Transform>();

        public void AddObject(Transform obj)
        {
            _objects.Add(obj);
        }

        private void LateUpdate()
        {
            _objects.RemoveAll(o => o == null);

            foreach (var obj in _objects)
            {
                obj.rotation = Camera.transform.rotation;
            }
        }
    }
}
