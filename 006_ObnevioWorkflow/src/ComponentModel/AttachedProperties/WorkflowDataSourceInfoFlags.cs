/*
 * Declares data-source descriptor bits, one per member from 0x1 to 0x200000. Blank lines group
 * them into provider kind, DSN scope, authentication, location form, provider problems and server
 * details.
 */
using System;
using System.Data.OleDb;
using System.Security;
using System.Data.Odbc;
using System.Data.Common;

using Microsoft.Win32;

using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    [Flags]
    public enum WorkflowDataSourceInfoFlags
    {
        None = 0x0,

        /// <summary>
        /// Nothing here makes the type bits exclusive; e.g. DSNType|OdbcType = 0x5 stores both.
        /// </summary>
        DSNType = 0x1,
        OleDbType = 0x2,
        OdbcType = 0x4,
        DirectType = 0x8,

        UserDSN = 0x10,
        SystemDSN = 0x20,

        Authenicated = 0x40,

        ConnectionString = 0x80,
        ServerDatabase = 0x100,
        ServerDatabaseInstance = 0x200,
        Filepath = 0x400,
        FolderPath = 0x800,

        ProviderNotFound = 0x1000,
        ProviderNotSet = 0x2000,

        UseSSPI = 0x4000,

        ISAMDatasource = 0x8000,
        OracleDatasource = 0x10000,
        CurrentServer = 0x20000,
        CurrentDatabase = 0x40000,
        ExternalObjectDatabase = 0x80000,
        CurrentUserProfile = 0x100000,
        SQLServer = 0x200000,
    }
}
