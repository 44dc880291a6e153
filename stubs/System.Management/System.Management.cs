// Stand-in for WMI (System.Management) of the Windows host, which these machines lack. It serves the
// instances that machine.ini in the current directory describes, read anew at each query: one
// [ClassName] section per instance, key=value lines, a value in {a,b} read as string[]. Only the
// members that YYGetPcInfo calls are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    static class MachineIni
    {
        /// <summary>
        /// The instances of a class in file order, each a property table; none without machine.ini.
        /// </summary>
        public static List<Dictionary<string, object>> Instances(string className)
        {
            List<Dictionary<string, object>> instances = new List<Dictionary<string, object>>();
            if (!File.Exists("machine.ini"))
            {
                return instances;
            }
            Dictionary<string, object> instance = null;
            foreach (string raw in File.ReadAllLines("machine.ini"))
            {
                string line = raw.Trim();
                if (line.StartsWith("["))
                {
                    instance = null;
                    if (string.Equals(line.Trim('[', ']'), className, StringComparison.OrdinalIgnoreCase))
                    {
                        instance = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        instances.Add(instance);
                    }
                }
                else if (instance != null && !line.StartsWith(";") && line.Contains('='))
                {
                    int equals = line.IndexOf('=');
                    string value = line.Substring(equals + 1).Trim();
                    instance[line.Substring(0, equals).Trim()] = value.StartsWith("{") && value.EndsWith("}")
                        ? value.Trim('{', '}').Split(',')
                        : value;
                }
            }
            return instances;
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// Binds to the instance named by a path such as win32_logicaldisk.deviceid="F:".
        /// </summary>
        public ManagementObject(string path)
        {
            Match key = Regex.Match(path, "^(\\w+)\\.(\\w+)=\"(.*)\"$");
            properties = MachineIni.Instances(key.Groups[1].Value).Find(
                instance => instance.TryGetValue(key.Groups[2].Value, out object value) && key.Groups[3].Value.Equals(value));
        }

        /// <summary>
        /// A property the instance lacks reads as null; a path that names no instance throws.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                if (properties == null)
                {
                    throw new InvalidOperationException("Not found");
                }
                properties.TryGetValue(propertyName, out object value);
                return value;
            }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(this); }
        }
    }

    public class PropertyDataCollection
    {
        private readonly ManagementObject owner;

        internal PropertyDataCollection(ManagementObject owner)
        {
            this.owner = owner;
        }

        public PropertyData this[string propertyName]
        {
            get { return new PropertyData(owner[propertyName]); }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public class ManagementObjectCollection : ReadOnlyCollection<ManagementObject>
    {
        internal ManagementObjectCollection(string className)
            : base(MachineIni.Instances(className).ConvertAll(properties => new ManagementObject(properties)))
        {
        }
    }

    public class ManagementClass
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(className);
        }
    }

    public class ConnectionOptions
    {
    }

    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
        {
        }
    }

    public class ObjectQuery
    {
        internal readonly string QueryString;

        public ObjectQuery(string query)
        {
            QueryString = query;
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
            : this(query.QueryString)
        {
        }

        /// <summary>
        /// The instances of the class named after FROM; the selected columns are not narrowed.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(Regex.Match(query, "\\bfrom\\s+(\\w+)", RegexOptions.IgnoreCase).Groups[1].Value);
        }
    }
}
