/*
 * Serializable record of one connection's application, database, server, option flags and login
 * fields, all held as public fields.
 */
using System;

namespace LfAuthenticationLib
{
    [Serializable()]
    public class LfConnectionInfo
    {
        public string appname;
        public string database;
        public string server;
        public bool shared;
        public bool secure;
        public bool winauth;
        public string domain;
        public string username;
        public string password;
    }
}
