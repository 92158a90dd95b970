/*
 * A configuration table built from a jagged string grid, optionally with its source file names; it
 * is validated and processed, and its cells are read by row and column through typed getters,
 * while ValidationFailed reports a table, two integers and a message.
 */
using System;
using System.Collections.Generic;

namespace DRARITEC.Generic.Config
{
    public interface IConfigTable
    {
        string Type { get; }
        string ReadableName { get; }
        IEnumerable<string[]> Rows { get; }
        string[] Header { get; }
        IEnumerable<string> SourceFiles { get; }
        event Action<IConfigTable, int, int, string> ValidationFailed;
        void LoadData(string[][] stringTable, IEnumerable<string> sourceFiles);
        void LoadData(string[][] stringTable);
        bool Validate();
        void Process();
        void DropData();
        int GetInt(int row, int column);
        float GetFloat(int row, int column);
        string GetString(int row, int column);
        bool CheckCell(int row, int column);
    }
}
