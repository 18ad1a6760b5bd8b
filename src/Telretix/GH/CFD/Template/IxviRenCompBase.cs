/*
 * Turns a derived component's attributed private fields into Grasshopper inputs and outputs, so
 * subclasses work with plain fields instead of calling the data-access object themselves. At
 * registration, each field tagged with telretixParam2Attribute is read by reflection, its element
 * type and access (item, list or tree) are found, and a typed parameter with an optional
 * persistent default is built from a lookup table, an enum factory or a generic fallback. On each
 * solve, input values are fetched into the fields by reflection-invoked GetData calls, Compute
 * runs, and the output fields are written back. Inputs and outputs are matched by position, so
 * registration and solving must enumerate fields in the same order. Icon, GUID and exposure come
 * from a TDataAttribute on the concrete type.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Data;

using Rhino.Geometry;
using Telretix.GH.CFD;
using Telretix.Core.Extensions;
using Telretix.GH.CFD.myAttribute;

namespace Telretix.GH.CFD.Template
{
    public class IxviRenCompBase:GH_Component
    {
        public bool osComp = false;

        public string mName { get; set; }
        public string mNickName { get; set; }

        public virtual bool enableFlag { get; set; }


        /// <summary>
        /// The category can be overridden, but the " (IxviRenCFD)" suffix is always added to the
        /// name and nickname.
        /// </summary>
        public IxviRenCompBase(String name, String nickname, String description, string subCategory,String category="IxviRenCFD")
         : base(name, nickname, description, category, subCategory)
         {
            this.Name += " (IxviRenCFD)";
            this.NickName += " (IxviRenCFD)";
        }


        /// <summary>
        /// Runs before every solve; when the license check on the current time fails, the parameter
        /// server is cleared, the expired message is shown and the base method is skipped, leaving
        /// the component with no parameters.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            if (!LicenseManager.IsDateBefore(DateTime.Now, new DateTime(2026, 6, 1)))
            {
                Params.Clear();
                Message = "License is expired!";
                return;
            }
            base.BeforeSolveInstance();
        }
        #region INFORMERS

        /// <summary>
        /// Maps a field's element type to a factory that builds a matching parameter. Nullable and
        /// non-nullable forms of a value type share one factory, so a nullable field whose default
        /// is null simply gets no persistent data. Types not listed fall to the enum or
        /// generic-object factories in RegisterParams.
        /// </summary>
        private static readonly Dictionary<Type, Func<object, IGH_Param>> GetParams = new Dictionary<Type, Func<object, IGH_Param>>
        {

            { typeof(Boolean),  CreatePersistentData<Param_Boolean, GH_Boolean, bool> },
            { typeof(Boolean?), CreatePersistentData<Param_Boolean, GH_Boolean, bool> },
            { typeof(Double),   CreatePersistentData<Param_Number, GH_Number, double> },
            { typeof(Double?),  CreatePersistentData<Param_Number, GH_Number, double> },
            { typeof(String),   CreatePersistentData<Param_String, GH_String, string> },
            { typeof(Int32),    CreatePersistentData<Param_Integer, GH_Integer, int> },
            { typeof(Int32?),   CreatePersistentData<Param_Integer, GH_Integer, int> },
            { typeof(Point3d),  CreateGeometryData<Param_Point, GH_Point, Point3d>(p => new GH_Point(p)) },
            { typeof(Point3d?), CreateGeometryData<Param_Point, GH_Point, Point3d>(p => new GH_Point(p)) },
            { typeof(Curve),    CreateGeometryData<Param_Curve, GH_Curve, Curve>(p => new GH_Curve(p)) },
            { typeof(Mesh),     CreateGeometryData<Param_Mesh, GH_Mesh, Mesh>(p => new GH_Mesh(p)) },
            { typeof(Brep),     CreateGeometryData<Param_Brep, GH_Brep, Brep>(p => new GH_Brep(p)) },
            { typeof(Vector3d),   CreatePersistentData<Param_Vector, GH_Vector, Vector3d> },
            { typeof(Vector3d?),  CreatePersistentData<Param_Vector, GH_Vector, Vector3d> },


        };

        /// <summary>
        /// Reuses CreateGeometryData with a converter that creates an empty goo and assigns its
        /// Value; the factory delegate is built anew on each call and invoked at once.
        /// </summary>
        private static IGH_Param CreatePersistentData<TComponent, TItem, TData>(object data) where TComponent : GH_PersistentParam<TItem>, new()
            where TItem : GH_Goo<TData>, IGH_Goo, new() =>
            CreateGeometryData<TComponent, TItem, TData>(d =>
            { var inst = new TItem(); inst.Value = d; return inst; }).Invoke(data);


        /// <summary>
        /// Returns a factory that creates a fresh parameter and, when a default is given, converts
        /// it to TData with Convert.ChangeType before storing it as persistent data. For example,
        /// an int default of 3 for a Double field becomes 3.0; a value already of type TData, such
        /// as a Point3d, passes through unchanged.
        /// </summary>
        private static Func<object, IGH_Param> CreateGeometryData<TComponent, TItem, TData>(Func<TData, TItem> convert) where TComponent : GH_PersistentParam<TItem>, new() where TItem : class, IGH_Goo, new() =>
            (data) =>
            {
                var param = new TComponent();

                if (data != null)
                {
                    object obj = Convert.ChangeType(data, typeof(TData));
                    if (obj is TData v)
                    {
                        param.SetPersistentData(convert(v));
                    }
                }

                return param;
            };

        /// <summary>
        /// Enum fields become integer parameters with one named value per member, so the user picks
        /// by name while the wire carries an int. Enum.GetNames and Enum.GetValues list members in
        /// the same order, so index i pairs each name with its own value; for an enum { A = 0, B =
        /// 5 } the list holds A→0 and B→5.
        /// </summary>
        private static Func<object, IGH_Param> CreateEnumData(Type enumType) =>
            (data) =>
            {
                var param = new Param_Integer();
                param.ClearNamedValues();

                string[] names = Enum.GetNames(enumType);
                Array values = Enum.GetValues(enumType);
                for (int i = 0; i < names.Length; i++)
                {
                    param.AddNamedValue(names[i], (int)values.GetValue(i));
                }
                // The default is applied only when its runtime type is exactly this enum; it is
                // converted to the underlying type and then to int, so B above is stored as 5.
                if (data?.GetType() == enumType)
                {
                    var type = enumType.GetEnumUnderlyingType();
                    var temValue = Convert.ChangeType(data, type);
                    param.SetPersistentData(Convert.ToInt32(temValue));
                }

                return param;
            };

        /// <summary>
        /// Fallback for any element type that is neither in the table nor an enum: a generic object
        /// parameter, with the default stored as is when present.
        /// </summary>
        private static IGH_Param CreateGeneralData(object data)
        {
            var param = new Param_GenericObject();
            if (data is not null)
                param.SetPersistentData(data);

            return param;
        }

        #endregion

        #region Attributes

        protected override void RegisterInputParams(GH_InputParamManager pManager) =>
            RegisterParams(param => pManager.AddParameter(param),eIOType.Input);

        

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) =>
            RegisterParams(param => pManager.AddParameter(param), eIOType.Output);

        /// <summary>
        /// Only non-public instance fields declared on the concrete component type are scanned, so
        /// tagged fields in an intermediate base class are not picked up. Sorting by Order fixes
        /// each parameter's position, and SolveInstance relies on the same order to pair field i
        /// with data index i; OrderBy is stable, so equal Order values keep reflection's field
        /// order.
        /// </summary>
        private IEnumerable<(FieldInfo field, telretixParam2Attribute att)> GetParameters(eIOType ioType) =>
            GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Select(field => (field, att: field.GetCustomAttribute<myAttribute.telretixParam2Attribute>(true)))
            .Where(pair => pair.att is not null && pair.att.IOType == ioType)
            .OrderBy(pair => pair.att.Order);

        private void RegisterParams(Action<IGH_Param> action,eIOType iotype)
        {
            foreach (var (field, att) in GetParameters(iotype))
            {
                // A List<double> field, for example, gives element type double and list access, so
                // it gets a Param_Number set to list access.
                var type = GetElementType(field.FieldType, out var access);
                var func = GetParams.TryGetValue(type, out var factory) ? factory : type.IsEnum ? CreateEnumData(type) : CreateGeneralData;

                var param = func(GetDefaultValue(att));

                param.Name = att.FinalName;
                param.NickName = att.FinalNickName;
                param.Description = att.Description;
                param.Access = access;
                param.DataMapping = att.DataMapping;

                param.Optional = att.Optional;
                action(param);
            }
        }

        /// <summary>
        /// A Type default is instantiated with its parameterless constructor, and a string matching
        /// the name of a public field on this component is replaced by that field's current value.
        /// Any other string is used as given, so a text default that happens to equal a public
        /// field name yields the field's value instead.
        /// </summary>
        private object GetDefaultValue(myAttribute.telretixParam2Attribute att)
        {
            //为了xml文件重载或者这里的代码重载
            var defaultvalue = att.DefaultValue;
            switch (defaultvalue)
            {
                case Type type:
                    return Activator.CreateInstance(type);
                case string name:
                    var field = this.GetType().GetField(name);
                    if (field != null)
                        return field.GetValue(this);
                    break;
            }
            return defaultvalue;
        }

        /// <summary>
        /// List&lt;T&gt; gives T with list access; GH_Structure&lt;T&gt; gives the type of T's
        /// Value property with tree access, e.g. GH_Structure&lt;GH_Number&gt; gives double; every
        /// other non-array type is an item of its own type.
        /// </summary>
        private static Type GetElementType(Type fieldType, out GH_ParamAccess access)
        {
            if (fieldType.IsGenericType)
            {
                var type = fieldType.GetGenericTypeDefinition();
                if (type == typeof(List<>))
                {
                    access = GH_ParamAccess.list;
                    return fieldType.GetGenericArguments()[0];
                }
                else if (type == typeof(GH_Structure<>))
                {
                    access = GH_ParamAccess.tree;
                    // If T has no Value property, the element type returned is null.
                    return fieldType.GetGenericArguments()[0]
                        .GetProperty("Value")?.PropertyType;
                }
            }

            if (fieldType.IsArray)
                throw new NotSupportedException("Don't do this, please use List");

            access = GH_ParamAccess.item;
            return fieldType;
        }

        /// <summary>
        /// The getters are open generic method definitions closed per field in GetMethod; the
        /// setters take object, IEnumerable or IGH_Structure and need no closing.
        /// </summary>
        static readonly MethodInfo GetDataInfo = GetDaMethod(nameof(IGH_DataAccess.GetData));
        static readonly MethodInfo GetDataListInfo = GetDaMethod(nameof(IGH_DataAccess.GetDataList));
        static readonly MethodInfo GetDataTreeInfo = GetDaMethod(nameof(IGH_DataAccess.GetDataTree));
        static readonly MethodInfo SetDataInfo = typeof(IGH_DataAccess).GetMethod(nameof(IGH_DataAccess.SetData), new[] { typeof(int), typeof(object) });
        static readonly MethodInfo SetDataListInfo = typeof(IGH_DataAccess).GetMethod(nameof(IGH_DataAccess.SetDataList), new[] { typeof(int), typeof(System.Collections.IEnumerable) });
        static readonly MethodInfo SetDataTreeInfo = typeof(IGH_DataAccess).GetMethod(nameof(IGH_DataAccess.SetDataTree), new[] { typeof(int), typeof(IGH_Structure) });

        /// <summary>
        /// Reports whether the GetData call for the named input field succeeded in the current
        /// solve; a name that is not an input field throws KeyNotFoundException from the dictionary
        /// indexer.
        /// </summary>
        protected bool HasGot(string fieldName) => _daResult[fieldName];

        /// <summary>
        /// Keyed by field name and static, so it is shared by all instances of every derived
        /// component and cleared at the start of each SolveInstance.
        /// </summary>
        static readonly Dictionary<string,bool> _daResult = new();

        [Obsolete($"使用Compute函数，不要使用这个啦。以后会被sealed。在Compute里面不需要GetData或者SetData")]
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            _daResult.Clear();
            int index = 0;
            foreach (var (field, _) in GetParameters(eIOType.Input))
            {
                var type = GetElementType(field.FieldType, out var access);
                var itemType = type.IsEnum ? typeof(int) : type;
                object? value = null;
                switch (access)
                {
                    case GH_ParamAccess.item:
                        // This is the ref argument handed to GetData: interface types start as a
                        // plain object, value types as their default, other reference types as
                        // null. Enum items use int here, matching the integer parameter registered
                        // for them.
                        value = itemType.IsInterface ? Activator.CreateInstance(typeof(Object)) : itemType.IsValueType ? Activator.CreateInstance(itemType) : null;
                        break;
                    case GH_ParamAccess.list:
                        // Lists start empty, typed to the element type, or to int for enums.
                        value = Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                        break;
                    case GH_ParamAccess.tree:
                        // Trees start as a new instance of the field's own GH_Structure type.
                        value = Activator.CreateInstance(field.FieldType);
                        break;
                }

                // GetData writes through its ref parameter, so the value travels in an object
                // array and is read back from args[1] after the reflective call.
                var args = new object[] { index++, value };

                _daResult[field.Name] = (bool)GetMethod(field, 0).Invoke(DA, args);
                var arg = args[1];
                if (type.IsEnum && access == GH_ParamAccess.list)
                {
                    // A list of enum values arrives as ints and is converted item by item.
                    var list = (IList)Activator.CreateInstance(field.FieldType);
                    foreach (var item in (IEnumerable)arg) list.Add(Enum.ToObject(type, item));
                    arg = list;
                }
                else if (type.IsEnum)
                {
                    // An enum item arrives as int; it is converted to the enum's underlying type
                    // and then to the enum, so 2 becomes the member whose value is 2.
                    var UnderlyingObj = Convert.ChangeType(arg, Enum.GetUnderlyingType(type));
                    arg = Enum.ToObject(type, UnderlyingObj);
                }

                field.SetValue(this, arg);
            }
            // Compute sees every input field filled and is expected to assign the output fields,
            // which are read after it returns.
            Compute(DA);

            index = 0;
            foreach (var (field, _) in GetParameters(eIOType.Output))
            {
                object temp = field.GetValue(this);
                var type = GetElementType(field.FieldType, out var access);
                // Enum outputs are written as int so they match the integer parameter that was
                // registered for them; a list is written item by item.
                if (type.IsEnum && access == GH_ParamAccess.list) temp = ((IEnumerable)temp)?.Cast<object>().Select(x => Convert.ToInt32(x)).ToList();
                else if (type.IsEnum) temp = Convert.ToInt32(Convert.ChangeType(temp, Enum.GetUnderlyingType(type)));
                // GetMethod with 1 selects SetData, SetDataList or SetDataTree; index counts
                // output fields in the same order they were registered.
                GetMethod(field, 1).Invoke(DA, new object[] { index++, temp});
            }
        }

        /// <summary>
        /// ioType 0 selects a reader and 1 a writer. Readers are closed over the element type, with
        /// int in place of an enum; writers are returned as is.
        /// </summary>
        private static MethodInfo GetMethod(FieldInfo field,int ioType)
        {
            var type = GetElementType(field.FieldType, out var access);
            switch (access)
            {
                case GH_ParamAccess.item:
                    switch (ioType)
                    {
                        case 0:
                            {
                                //特地处理一下Enum的情况
                                var itemType = field.FieldType.IsEnum ? typeof(int) : field.FieldType;
                                return GetDataInfo.MakeGenericMethod(itemType);
                            }
                        case 1:
                            return SetDataInfo;

                    }
                    break;
                case GH_ParamAccess.list:
                    switch (ioType)
                    {
                        case 0:
                            {
                                //特地处理一下Enum的情况
                                var itemType = field.FieldType.GetGenericArguments()[0];
                                itemType=itemType.IsEnum ? typeof(int) : itemType;
                                return GetDataListInfo.MakeGenericMethod(itemType);
                            } 
                            
                        case 1:
                            return SetDataListInfo;

                    }
                    break;
                case GH_ParamAccess.tree:
                    {
                        // For trees the generic argument is the goo type itself, such as
                        // GH_Number, not the Value type that GetElementType returns, because
                        // GetDataTree is closed over the goo type.
                        var itemType = field.FieldType.GetGenericArguments()[0];
                        
                        switch (ioType)
                        {
                            case 0:
                                return GetDataTreeInfo.MakeGenericMethod(itemType); // Because of Structure

                            case 1:
                                return SetDataTreeInfo;
                        }
                    }
                    break;
            }
            // Reached when ioType is neither 0 nor 1.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes the first IGH_DataAccess method with this name, two parameters and an int first
        /// parameter, which selects the index-based overload over the one taking a parameter name.
        /// </summary>
        private static MethodInfo GetDaMethod(string name) =>
            typeof(IGH_DataAccess).GetRuntimeMethods().First(m =>
            {
                if (m.Name != name) return false;
                var parameters = m.GetParameters();
                if (parameters.Length != 2) return false;
                if (parameters[0].ParameterType != typeof(int)) return false;
                return true;
            });

        /// <summary>
        /// Overridden by subclasses to work on the filled input fields and set the output fields;
        /// the base does nothing.
        /// </summary>
        protected virtual void Compute(IGH_DataAccess DA)
        {

        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Looked up by reflection on every access, inherited attributes included.
        /// </summary>
        TDataAttribute DataAttribute =>
            GetType().GetCustomAttribute<TDataAttribute>(true);

        /// <summary>
        /// Falls back to a built-in resource icon when the type has no TDataAttribute.
        /// </summary>
        protected override System.Drawing.Bitmap Icon =>
            DataAttribute?.Icon ?? Resource.tgkcfd;

        public override Guid ComponentGuid
        {
            get
            {
                // A component type without TDataAttribute throws here, as it has no GUID to
                // report.
                var guidAtt = DataAttribute ?? throw new NullReferenceException("Guid 不能为空！");
                return guidAtt.Guid;
            }
        }



        /// <summary>
        /// Without the attribute the component is placed in the primary exposure section.
        /// </summary>
        public override GH_Exposure Exposure => DataAttribute?.Exposure ?? GH_Exposure.primary;



        #endregion
    }
}
