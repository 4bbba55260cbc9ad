/*
 * Attribute that tags a member with a key and a flag marking its value as sensitive, which is
 * false unless given.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
    public class ConnectionManagerProperty : Attribute
    {
        readonly string _key;
        readonly bool _isSensitive;

        public ConnectionManagerProperty(string key, bool isSensitive = false)
        {
            _key = key;
            _isSensitive = isSensitive;
        }

        

        public string Key
        {
            get { return _key; }
        }

        public bool IsSensitive
        {
            get { return _isSensitive; }
        }
    }
}
