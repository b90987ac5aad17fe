/*
 * Looks up and caches a fixed set of shaders by their ShaderTypeE value. The single instance fills
 * its cache the first time Instance is read, finding each shader by the name "tk2d/<enum name>".
 * Shaders that Shader.Find cannot locate are not added, and GetShader returns null for them.
 */
using System.Collections.Generic;
using Assets.Scripts.SceneObjects.MaterialSelector;
using UnityEngine;

namespace Assets.Scripts.Controllers.Engine
{
    public class MaterialSelectorController
    {
        private bool _isInit = false;

        /// <summary>
        /// Holds only the shaders that were found; a missing shader leaves no entry rather than a
        /// null value.
        /// </summary>
        private Dictionary<ShaderTypeE, Shader> _shaderDict = new Dictionary<ShaderTypeE, Shader>();

        private static MaterialSelectorController _instance = new MaterialSelectorController();

        public static MaterialSelectorController Instance
        {
            get
            {
                // Lazy setup: the first read of Instance calls Init, and later reads skip it once
                // _isInit is true.
                if (!_instance._isInit)
                {
                    Init();
                }
                return _instance;
            }
        }

        private static void Init()
        {
            _instance.AddShaderToLibrary(ShaderTypeE.BlendVertexColor);
            _instance.AddShaderToLibrary(ShaderTypeE.AdditiveVertexColor);
            _instance.AddShaderToLibrary(ShaderTypeE.DiscardedVertexColor);
            _instance.AddShaderToLibrary(ShaderTypeE.SolidVertexColor);
            // The flag is set only after all four lookups, so Init does not run again on the next
            // access, while a lookup that failed is not tried again either.
            _instance._isInit = true;
        }

        void AddShaderToLibrary(ShaderTypeE shaderType)
        {
            // The check makes a repeated call for the same type do nothing instead of throwing on
            // a duplicate dictionary key.
            if (!_shaderDict.ContainsKey(shaderType))
            {
                Shader templeInShader = Shader.Find(GetShaderPath(shaderType));
                // Shader.Find returns null when no shader has that name, and in that case nothing
                // is cached.
                if (templeInShader != null)
                {
                    _shaderDict.Add(shaderType, templeInShader);
                }
            }
        }

        public static string GetShaderPath(ShaderTypeE shaderType)
        {
            // Example: ShaderTypeE.BlendVertexColor gives "tk2d/BlendVertexColor".
            return "tk2d/" + shaderType.ToString();
        }

        public Shader GetShader(ShaderTypeE shader)
        {
            Shader retShader = null;
            // Reads from the shared instance's dictionary and returns null for any type that Init
            // did not cache.
            if (_instance._shaderDict.ContainsKey(shader))
            {
                _instance._shaderDict.TryGetValue(shader, out retShader);
            }
            return retShader;
        }
    }
}
