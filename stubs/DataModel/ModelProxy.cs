// Stand-in of the host: one generic implementation behind all data model interfaces (entities,
// data and relations interfaces, data and relation accessors).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TorneTec.Hbc.Data;

namespace HostStandIn
{
    /// <summary>
    /// Implements any data model interface by its property names and types: an IDataAccessor
    /// property reads the data value of that name, an IRelationAccessor property follows the
    /// relation of that name, and an interface-typed property gives the next level (Entities, an
    /// entity, its Data or Relations). The entity level also answers TopNodes and CanHandleEntity.
    /// </summary>
    internal class ModelProxy : DispatchProxy
    {
        private readonly Dictionary<MethodInfo, object> members = new Dictionary<MethodInfo, object>();
        private Model model;
        private string prefix;
        private Func<ModelObject, bool> handles;
        private IList<IObjectBase> topNodes;

        /// <summary>
        /// Creates the proxy; handles picks the objects of the entity, and is null above the
        /// entity level.
        /// </summary>
        internal static object Create(Type interfaceType, Model model, string prefix, Func<ModelObject, bool> handles)
        {
            ModelProxy proxy = (ModelProxy)DispatchProxy.Create(interfaceType, typeof(ModelProxy));
            proxy.model = model;
            proxy.prefix = prefix;
            proxy.handles = handles;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name == "CanHandleEntity")
            {
                ModelObject obj = args[0] as ModelObject;
                return obj != null && this.handles(obj);
            }

            if (targetMethod.Name == "get_TopNodes")
            {
                if (this.topNodes == null)
                {
                    this.topNodes = this.model.Objects.Where(this.handles).ToList<IObjectBase>().AsReadOnly();
                }

                return this.topNodes;
            }

            if (!targetMethod.Name.StartsWith("get_", StringComparison.Ordinal))
            {
                throw new NotSupportedException("The stand-in model does not implement " + targetMethod.DeclaringType.Name + "." + targetMethod.Name + ".");
            }

            object member;
            if (!this.members.TryGetValue(targetMethod, out member))
            {
                member = this.CreateMember(targetMethod.Name.Substring("get_".Length), targetMethod.ReturnType);
                this.members.Add(targetMethod, member);
            }

            return member;
        }

        private object CreateMember(string name, Type type)
        {
            if (type == typeof(IRelationAccessor))
            {
                return new RelationAccessor(name);
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDataAccessor<>))
            {
                return Activator.CreateInstance(typeof(DataAccessor<>).MakeGenericType(type.GetGenericArguments()), name);
            }

            if (!type.IsInterface)
            {
                throw new NotSupportedException("The stand-in model does not implement property " + name + " of type " + type.Name + ".");
            }

            // Entities, Data and Relations stay with the entity they belong to; any other interface
            // property is an entity.
            if (name == "Entities" || name == "Data" || name == "Relations")
            {
                return Create(type, this.model, this.prefix, this.handles);
            }

            return Create(type, this.model, this.prefix, this.EntityFilter(name));
        }

        private Func<ModelObject, bool> EntityFilter(string entityName)
        {
            string modelPrefix = this.prefix;
            if (entityName == "Element")
            {
                return obj => Model.IsKindOf(obj.Kind, modelPrefix);
            }

            if (entityName == "AbstractPort")
            {
                return obj => obj.Kind == modelPrefix + "InPort" || obj.Kind == modelPrefix + "OutPort";
            }

            string kind = modelPrefix + entityName;
            return obj => obj.Kind == kind;
        }

        /// <summary>
        /// The model object behind obj; throws for null or a foreign object.
        /// </summary>
        internal static ModelObject AsModelObject(IObjectBase obj, string name)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj", "No object given to read '" + name + "' of.");
            }

            ModelObject modelObject = obj as ModelObject;
            if (modelObject == null)
            {
                throw new ArgumentException("'" + obj + "' is not an object of the stand-in model.", "obj");
            }

            return modelObject;
        }
    }

    internal sealed class DataAccessor<T> : IDataAccessor<T>
    {
        private readonly string name;

        public DataAccessor(string name)
        {
            this.name = name;
        }

        public T GetValue(IObjectBase obj)
        {
            return ModelProxy.AsModelObject(obj, this.name).GetValue<T>(this.name);
        }
    }

    internal sealed class RelationAccessor : IRelationAccessor
    {
        private readonly string name;

        public RelationAccessor(string name)
        {
            this.name = name;
        }

        public IEnumerable<IObjectBase> Children(IObjectBase obj)
        {
            if (obj == null)
            {
                return Enumerable.Empty<IObjectBase>();
            }

            return ModelProxy.AsModelObject(obj, this.name).Related(this.name);
        }
    }
}
