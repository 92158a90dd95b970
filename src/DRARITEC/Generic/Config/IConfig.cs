/*
 * Central configuration access: tables are fetched by type, or by type plus name for
 * INamedConfigTable, while LoadAll and ValidateAll act on every table, the latter passing each
 * error message to a callback and returning a bool.
 */
using System;
using System.IO;

namespace DRARITEC.Generic.Config
{
    public interface IConfig
    {
        T GetTable<T>() where T : class, IConfigTable;
        T GetTable<T>(string name) where T : class, INamedConfigTable;

        void LoadAll();
        bool ValidateAll(Action<string> errorHandler);

        /// <summary>
        /// Создает таблицу для загрузки из csv файла используя <see cref="AdditionalRows"/> для дополнительных колонок.
        /// </summary>
        /// <remarks>
        /// Предназначен для разовой загрузки. Загружаемая таблица не добавляется в общую конфигурацию.
        /// </remarks>
        /// <typeparam name="T">Тип загружаемой таблицы</typeparam>
        /// <param name="reader">Ридер csv файла</param>
        T LoadTable<T>(StreamReader reader) where T : class, IConfigTable, new();
    }
}
