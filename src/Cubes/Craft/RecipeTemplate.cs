/*
 * Holds a recipe as component ids and a result id, with carriage returns and newlines stripped
 * from every string on construction.
 */
using System;
using System.Collections.Generic;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Cubes.Craft
{
    public class RecipeTemplate
    {
        public List<string> Components;
		
        public string Result;

        /// <summary>
        /// Cleans the passed list in place and keeps that same list, so the caller sees the cleaned
        /// strings; "wood\r\n" becomes "wood". A null list, null element or null result throws.
        /// </summary>
        public RecipeTemplate(List<string> components, string result)
        {
            for (var i = 0; i < components.Count; i++)
                components[i] = components[i].Replace("\r", string.Empty);
            result = result.Replace("\r", string.Empty);
            
            for (var i = 0; i < components.Count; i++)
                components[i] = components[i].Replace("\n", string.Empty);
            result = result.Replace("\n", string.Empty);
            
            Components = components;
            Result = result;
        }
    }
}
