// Stand-in of the host: the base of every entity interface of the host's data model.
using System.Collections.Generic;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common
{
    /// <summary>
    /// One kind of model object: lists its objects and tells whether an object is of that kind.
    /// </summary>
    public interface IEntity
    {
        IEnumerable<IObjectBase> TopNodes { get; }

        bool CanHandleEntity(IObjectBase obj);
    }
}
