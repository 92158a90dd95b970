/*
 * Config table with a Name, used by the name-based GetTable lookup in IConfig.
 */
namespace DRARITEC.Generic.Config
{
    public interface INamedConfigTable: IConfigTable
    {
        string Name { get; }

    }
}
