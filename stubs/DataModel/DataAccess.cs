// Stand-in of the host: the general data access interfaces of the host's data model.
using System.Collections.Generic;

namespace TorneTec.Hbc.Data
{
    /// <summary>
    /// One object of a data model (a frame, a port, an ECU, ...).
    /// </summary>
    public interface IObjectBase
    {
    }

    /// <summary>
    /// Reads one data value of a model object.
    /// </summary>
    public interface IDataAccessor<T>
    {
        T GetValue(IObjectBase obj);
    }

    /// <summary>
    /// Follows one relation of a model object.
    /// </summary>
    public interface IRelationAccessor
    {
        IEnumerable<IObjectBase> Children(IObjectBase obj);
    }
}
