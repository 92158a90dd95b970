/*
 * Exposes one named color property of a renderer's material as a Color. If no renderer is
 * assigned, it falls back to the renderer on the same object.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Environment.Effects
{
    public class RendererColor : MonoBehaviour
    {
        [SerializeField]
        private Renderer _renderer;

        [SerializeField]
        private string _namePropertyColor;

        private int _properyId;

        private void Awake()
        {
            // Caches the property id so the getter and setter skip the name lookup.
            _properyId = Shader.PropertyToID(_namePropertyColor);

            if (!_renderer)
            {
                _renderer = GetComponent<Renderer>();
            }
        }

        public Color Color
        {
            get { return _renderer.material.GetColor(_properyId); }
            set { _renderer.material.SetColor(_properyId, value); }
        }
    }
}
