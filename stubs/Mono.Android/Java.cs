// Stand-in for the Java types the Android head calls; reflection goes through .NET reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface ICharSequence
    {
    }

    public sealed class Class : Object
    {
        readonly Type type;

        internal Class(Type type)
        {
            this.type = type;
        }

        public string Name => type.FullName;

        public Reflect.Field GetDeclaredField(string name)
        {
            FieldInfo field = type.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null)
                throw new MissingFieldException(type.FullName, name);
            return new Reflect.Field(field);
        }

        public Reflect.Method[] GetMethods()
        {
            return type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public).Select(m => new Reflect.Method(m)).ToArray();
        }

        public bool IsAssignableFrom(Class cls)
        {
            return type.IsAssignableFrom(cls.type);
        }
    }

    public static class JavaSystem
    {
        static readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public static string ClearProperty(string key)
        {
            lock (properties)
            {
                properties.Remove(key, out string old);
                return old;
            }
        }

        public static string SetProperty(string key, string value)
        {
            lock (properties)
            {
                properties.TryGetValue(key, out string old);
                properties[key] = value;
                return old;
            }
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        readonly FieldInfo field;

        internal Field(FieldInfo field)
        {
            this.field = field;
        }

        public bool Accessible { get; set; }

        public Java.Lang.Object Get(Java.Lang.Object obj)
        {
            return field.GetValue(field.IsStatic ? null : obj) as Java.Lang.Object;
        }
    }

    public sealed class Method : Java.Lang.Object
    {
        readonly MethodInfo method;

        internal Method(MethodInfo method)
        {
            this.method = method;
        }

        public string Name => method.Name;

        public int ParameterCount => method.GetParameters().Length;

        public Parameter[] GetParameters()
        {
            return method.GetParameters().Select(p => new Parameter(new Class(p.ParameterType))).ToArray();
        }

        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            return method.Invoke(method.IsStatic ? null : obj, args) as Java.Lang.Object;
        }
    }

    public sealed class Parameter : Java.Lang.Object
    {
        internal Parameter(Class type)
        {
            Type = type;
        }

        public Class Type { get; }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            string dir = directory?.AbsolutePath ?? System.IO.Path.GetTempPath();
            System.IO.Directory.CreateDirectory(dir);
            string path = System.IO.Path.Combine(dir, prefix + Guid.NewGuid().ToString("N") + (suffix ?? ".tmp"));
            System.IO.File.WriteAllBytes(path, Array.Empty<byte>());
            return new File(path);
        }

        public bool Exists()
        {
            return System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(AbsolutePath))
            {
                System.IO.File.Delete(AbsolutePath);
                return true;
            }
            return false;
        }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
        }
    }
}

namespace Java.Security
{
    public interface IPrincipal
    {
        string Name { get; }
    }
}

namespace Java.Security.Cert
{
    public class X509Certificate : Java.Lang.Object
    {
        public Java.Security.IPrincipal SubjectDN { get; }
    }
}
