using System;
using System.Data.SqlClient;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Sets the values of a command's declared parameters. The plain setters never send NULL (a
    /// null text goes as an empty one); the null setters send NULL for a missing value; enums go
    /// as their number.
    /// </summary>
    public class SmartCommand
    {
        private readonly SqlCommand command;

        /// <summary>
        /// Sets values on command.
        /// </summary>
        public SmartCommand(SqlCommand command)
        {
            this.command = command;
        }

        public void SetParamValue(string name, int value)
        {
            Set(name, value);
        }

        public void SetParamValue(string name, string value)
        {
            Set(name, value ?? string.Empty);
        }

        public void SetParamValue(string name, decimal value)
        {
            Set(name, value);
        }

        public void SetParamValue(string name, double value)
        {
            Set(name, value);
        }

        public void SetParamValue(string name, bool value)
        {
            Set(name, value);
        }

        public void SetParamValue(string name, DateTime value)
        {
            Set(name, value);
        }

        public void SetParamNullValue(string name, string value)
        {
            Set(name, value);
        }

        public void SetParamNullValue(string name, byte[] value)
        {
            Set(name, value);
        }

        public void SetParamNullValue(string name, int? value)
        {
            Set(name, value);
        }

        public void SetParamNullValue(string name, DateTime? value)
        {
            Set(name, value);
        }

        /// <summary>
        /// Sends the enum's number, in the enum's underlying type.
        /// </summary>
        public void SetParamEnumValue(string name, Enum value)
        {
            Set(name, Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())));
        }

        private void Set(string name, object value)
        {
            command.Parameters[name].Value = value ?? DBNull.Value;
        }
    }
}
