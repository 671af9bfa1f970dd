/*
 * Stand-in for the PluginConfigurator plugin's settings menu; Enter is a player's entry, refused
 * outside min..max.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PluginConfig.API
{
    /// <summary>
    /// Imitates the settings registry: Create stores each configurator by GUID, each field adds
    /// itself to its panel's dictionary under its GUID, and Enter parses text in the invariant
    /// culture, stores it and raises onValueChange.
    /// </summary>
    public class PluginConfigurator
    {
        public static Dictionary<string, PluginConfigurator> configurators = new();
        public string displayName, iconUrl;
        public ConfigPanel rootPanel = new();

        public static PluginConfigurator Create(string displayName, string guid) => configurators[guid] = new() { displayName = displayName };

        public void SetIconWithURL(string url) => iconUrl = url;
    }

    public class ConfigPanel
    {
        public Dictionary<string, ConfigField> fields = new();
    }

    public abstract class ConfigField
    {
        public string displayName;
        public abstract void Enter(string text);
    }

    public class ConfigField<T> : ConfigField where T : IComparable
    {
        public T value, min, max;
        public event Action<T> onValueChange;

        protected ConfigField(ConfigPanel panel, string displayName, string guid, T value, T min, T max)
        {
            panel.fields.Add(guid, this);
            (this.displayName, this.value, this.min, this.max) = (displayName, value, min, max);
        }

        public override void Enter(string text)
        {
            var entry = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            if (entry.CompareTo(min) >= 0 && entry.CompareTo(max) <= 0) onValueChange?.Invoke(value = entry);
        }

        public override string ToString() => $"{value}";
    }
}

namespace PluginConfig.API.Fields
{
    public class BoolField(ConfigPanel panel, string displayName, string guid, bool value)
        : ConfigField<bool>(panel, displayName, guid, value, false, true);

    public class FloatField(ConfigPanel panel, string displayName, string guid, float value, float min, float max)
        : ConfigField<float>(panel, displayName, guid, value, min, max);
}
