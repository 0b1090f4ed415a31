/*
 * Wraps a local database at the given path, but its table-update and read-all overrides have empty
 * bodies, so neither call does any work here.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.Services;
using TalvoTec.Custom.Interfaces;

namespace TalvoTec.DataStorage
{
    public class GarrilioDataBase : LocalDataBase
    {
        public GarrilioDataBase(string DBPath) : base(DBPath) { }

        public override void UpdateTable(LocalDBObject entry)
        {
        }

        public override void ReadAllTables()
        {
        }
    }
}
