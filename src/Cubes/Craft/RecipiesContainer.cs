/*
 * Builds the recipe list from a semicolon-separated text asset when the object wakes, and answers
 * lookups against that list. The header row, marked by "receipts" in its first cell, names one
 * ingredient key per column. Each later row names another ingredient in its first cell. Every
 * non-empty cell under a header column becomes one recipe: that column's key and the row's key,
 * paired with the cell text. Lookups scan the list in load order and return the first match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityDI.SceneObjectBinding;
using DRARITEC.Save;
using UnityEngine;

/**
 * Скрипт отвечает за загрузку комбинации рецептов и хранение полученных данных
 * 
 * */

namespace Cubes.Craft
{
    public class RecipiesContainer : SceneObject
    {
        [SerializeField]
        TextAsset receipts;

        [Dependency]
        public PlayerProgress PlayerProgress { get; set; }

        public List<RecipeTemplate> Recipes { get; private set; }

        public override void Awake()
        {
            base.Awake();
            LoadRecipes();
        }

        // Загружка файла рецептов из csv
        void LoadRecipes()
        {
            string[] lines = receipts.text.Split('\n');
            List<string> keyReceipts = null;

            Recipes = new List<RecipeTemplate>();

            foreach (var line in lines)
            {
                var columns = line.Split(';').ToList();
                // Rows with an empty first cell, such as a trailing blank line, are skipped.
                if (string.IsNullOrEmpty(columns[0]))
                    continue;

                // Первая строка - ключи всех свойств рецепта
                if (columns[0] == "receipts")
                {
                    // The header must come before any data row, since data rows look keys up by
                    // column index; its first cell is dropped so key indices line up with data
                    // cells once their first cell is removed too.
                    keyReceipts = columns;
                    keyReceipts.RemoveAt(0);
                }
                else
                {
                    string result = columns[0];
                    columns.RemoveAt(0);

                    for (int i = 0; i < columns.Count; i++)
                    {
                        string resource = columns[i];
                        if (string.IsNullOrEmpty(resource))
                            continue;

                        // Example: header "receipts;A;B" and row "C;X;" give one recipe with
                        // components A and C and cell text X; the empty cell under B adds nothing.
                        string keyResource = keyReceipts[i];

                        var resources = new List<string>()
                        {
                            keyResource,
                            result
                        };

                        Recipes.Add(new RecipeTemplate(resources, resource));
                    }
                }
            }

            Debug.LogFormat("Load {0} receipts", Recipes.Count);
        }

        public RecipeTemplate GetRecipeByIngredients(string comp1, string comp2)
        {
            // Ingredient order does not matter: (A, C) and (C, A) find the same recipe; only the
            // first two components are compared, and default is returned when nothing matches.
            var recipe = Recipes.FirstOrDefault(rec => (rec.Components[0] == comp1 && rec.Components[1] == comp2) || (rec.Components[0] == comp2 && rec.Components[1] == comp1));
            return recipe;
        }

        public RecipeTemplate GetRecipeByResult(string resultId)
        {
            var recipe = Recipes.FirstOrDefault(r => r.Result == resultId);
            return recipe;
        }
    }
}
