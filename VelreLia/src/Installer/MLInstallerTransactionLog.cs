using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;

namespace VelreLia.Installer
{
    /// <summary>
    /// The undo steps of one transaction, in the order they were stored. Each store writes the
    /// whole list to the log file (one binary-serialized action after the other), so the file holds
    /// the steps as they stand at the last store (a drive step's device with the letter it was
    /// given), and a later run can reload it and roll back what an interrupted run did.
    /// </summary>
    public class MLInstallerTransactionLog
    {
        private readonly string m_sFilename;
        private readonly List<InstallerAction> m_lstRollbackActions = new List<InstallerAction>();

        public MLInstallerTransactionLog(string sFilename)
        {
            m_sFilename = sFilename;

            if (File.Exists(m_sFilename))
            {
                using (FileStream stream = new FileStream(m_sFilename, FileMode.Open, FileAccess.Read))
                {
                    BinaryFormatter formatter = CreateFormatter();
                    while (stream.Position < stream.Length)
                    {
                        m_lstRollbackActions.Add((InstallerAction)formatter.Deserialize(stream));
                    }
                }
            }
        }

        public IEnumerable<InstallerAction> RollbackActions
        {
            get
            {
                return m_lstRollbackActions;
            }
        }

        public void StoreRollbackAction(InstallerAction action)
        {
            m_lstRollbackActions.Add(action);

            using (FileStream stream = new FileStream(m_sFilename, FileMode.Create, FileAccess.Write))
            {
                BinaryFormatter formatter = CreateFormatter();
                foreach (InstallerAction stored in m_lstRollbackActions)
                {
                    formatter.Serialize(stream, stored);
                }
            }
        }

        public void DeleteLog()
        {
            File.Delete(m_sFilename);
        }

        private static BinaryFormatter CreateFormatter()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.SurrogateSelector = new FieldSurrogateSelector();
            return formatter;
        }

        /// <summary>
        /// Stores objects of types not marked [Serializable], or with such a base (a USB device or
        /// pen held by a drive step, the target of a custom function), field by field. A Regex (a
        /// pen's class), which Mono neither marks nor lets serialize itself, is stored by its
        /// pattern, options and timeout, without the match cache that a used one holds.
        /// </summary>
        private class FieldSurrogateSelector : SurrogateSelector, ISerializationSurrogate
        {
            public override ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
            {
                // Field by field also where only a base type is not marked (Mono's regex Match).
                for (Type t = type; t != null; t = t.BaseType)
                {
                    if (!t.IsSerializable)
                    {
                        selector = this;
                        return this;
                    }
                }
                return base.GetSurrogate(type, context, out selector);
            }

            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                Regex regex = obj as Regex;
                if (regex != null)
                {
                    info.AddValue("pattern", regex.ToString());
                    info.AddValue("options", regex.Options);
                    info.AddValue("timeout", regex.MatchTimeout);
                    return;
                }
                foreach (FieldInfo field in GetFields(obj.GetType()))
                {
                    info.AddValue(field.DeclaringType.Name + "." + field.Name, field.GetValue(obj));
                }
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                if (obj is Regex)
                {
                    typeof(Regex).GetConstructor(new[] { typeof(string), typeof(RegexOptions), typeof(TimeSpan) })
                        .Invoke(obj, new[] { info.GetString("pattern"), info.GetValue("options", typeof(RegexOptions)), info.GetValue("timeout", typeof(TimeSpan)) });
                    return obj;
                }
                foreach (FieldInfo field in GetFields(obj.GetType()))
                {
                    field.SetValue(obj, info.GetValue(field.DeclaringType.Name + "." + field.Name, field.FieldType));
                }
                return obj;
            }

            private static IEnumerable<FieldInfo> GetFields(Type type)
            {
                for (; type != null; type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        yield return field;
                    }
                }
            }
        }
    }
}
