using System.ComponentModel;
using System.Runtime.CompilerServices;
using ModelsSharedProject.Security;
using SQLite;
using ModelsSharedProject.DataModels.Custom.Interfaces;

namespace TalvoTec.Custom.Interfaces
{
    /// <summary>
    /// Interface is placed in heirarchy for cleaner information seperation
    /// also for seperating persistent data from business logic as the LocalDBObject
    /// Contains cheap local db logic such as Encryption etc.
    /// </summary>
    public abstract class LocalDBObject : INotifyPropertyChanged
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this without
        /// arguments.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Encode and Decode pass straight to Operations; the Decode parameter holds encrypted text
        /// despite its name.
        /// </summary>
        protected string Encode(string plainText)
        {
            return Operations.Encrypt(plainText);
        }

        protected string Decode(string plainText)
        {
            return Operations.Decrypt(plainText);
        }
    }
}
