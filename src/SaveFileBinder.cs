using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Lightrealm
{
    /// <summary>
    /// The types a save file may name when it is read: the game's own, the generic collections
    /// and tuples that hold them, and plain values. A file that names any other type is refused
    /// before that type is made.
    /// </summary>
    public class SaveFileBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType($"{typeName}, {assemblyName}", FromGameOrCore, null, false);
            if (type == null || !IsSaved(type))
            {
                throw new SerializationException($"A saved world holds no {typeName}.");
            }
            return type;
        }

        /// <summary>
        /// Resolves only the game's assembly and the core library (which a file names mscorlib for
        /// the collections it took over); no other assembly is loaded for a save file.
        /// </summary>
        private static Assembly FromGameOrCore(AssemblyName name)
        {
            if (name.Name == typeof(SaveFileBinder).Assembly.GetName().Name)
            {
                return typeof(SaveFileBinder).Assembly;
            }
            return name.Name == "mscorlib" || name.Name == typeof(object).Assembly.GetName().Name ? typeof(object).Assembly : null;
        }

        private static bool IsSaved(Type type)
        {
            if (type.IsArray)
            {
                return IsSaved(type.GetElementType());
            }
            if (type.IsGenericType && !type.GetGenericArguments().All(IsSaved))
            {
                return false;
            }
            return type.Assembly == typeof(SaveFileBinder).Assembly || type.IsPrimitive || type == typeof(string)
                || type.Namespace == "System.Collections.Generic" || type.Name.StartsWith("ValueTuple`");
        }
    }
}
