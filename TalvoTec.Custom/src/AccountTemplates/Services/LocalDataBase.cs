/*
 * Stores the app's local state in SQLite: user accounts, one app-state row, received notifications
 * and their uploads. The connection is static, so every subclass instance shares it. The
 * constructor creates the four tables and seeds an app-state row plus one main and one virtual
 * user row. The rest of the class reads from that state: it loads the current main account and
 * tells how far registration, role setup and login have got. Subclasses implement ReadAllTables
 * and UpdateTable; UpdateTable runs after each SaveOrUpdateAsync or DeleteAsync.
 */
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.Interfaces;
using Microsoft.VisualBasic;
using ModelsSharedProject.DataModels.DTOs;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace TalvoTec.Custom.AccountTemplates.Services
{
    public abstract class LocalDataBase
    {
        /// <summary>
        /// Shared by all instances. Only the first constructor call opens it, so a DBPath passed to
        /// a later instance is ignored.
        /// </summary>
        protected static SQLiteAsyncConnection _MainDataBase = null!;

        private UserAccountInfo _MainUserInfoAccount = null!;

        private UserAccountInfo _VirtualUserInfoAccount = null!;

        public LocalDataBase(string DBPath)
        {
            if (_MainDataBase == null)
            {
                // With storeDateTimeAsTicks, DateTime columns are stored as tick counts rather
                // than text.
                _MainDataBase = new SQLiteAsyncConnection(DBPath,
                    openFlags: SQLite.SQLiteOpenFlags.ReadWrite | SQLite.SQLiteOpenFlags.Create | SQLite.SQLiteOpenFlags.ReadWrite,
                    storeDateTimeAsTicks: true);
            }

            // Each CreateTableAsync is waited for before the next one, so all four tables exist
            // before the seeding steps below read from them.
            _MainDataBase.CreateTableAsync<UserAccountInfo>(CreateFlags.None).Wait();
            _MainDataBase.CreateTableAsync<AppState>(CreateFlags.None).Wait();
            _MainDataBase.CreateTableAsync<LocalDBNotification>(CreateFlags.None).Wait();
            _MainDataBase.CreateTableAsync<LocalDBUploadDTO>(CreateFlags.None).Wait();

            InitializeAppState();




            // Each check reads the whole UserAccountInfo table and filters on IsVirtual in memory.
            bool isUserInfoPresent = CheckUserInfo();
            bool isVirtualUserInfoPresent = CheckUserInfo(true);


            if (!isUserInfoPresent && !isVirtualUserInfoPresent) //User is not present, C# default claims by value ex:- IsVirtual = false so IsUserInfoPresent is false by default as well
            {
                // CreateUserInfoAsync is async void and is not waited for, so these inserts can
                // finish after the constructor has returned. Both calls start at once, so the two
                // rows can be written in either order.
                CreateUserInfoAsync(new UserAccountInfo() { IsVirtual = true });
                CreateUserInfoAsync(new UserAccountInfo());
            }
            else if(isUserInfoPresent && !isVirtualUserInfoPresent)
            {
                CreateUserInfoAsync(new UserAccountInfo() { IsVirtual = true });
            }
            else if(!isUserInfoPresent && isVirtualUserInfoPresent)
            {
                CreateUserInfoAsync(new UserAccountInfo());
            }
        }


        private void InitializeAppState()
        {
            var appStates = _MainDataBase.Table<AppState>().ToListAsync().Result;
            if (appStates.Count == 0)
            {
                // Waited for, so a read straight after construction finds the AppState row.
                _MainDataBase.InsertAsync(new AppState() { IsLocalNotificationRegistered = false }).Wait();
            }
        }

        /// <summary>
        /// Loads every notification row. Returns true when at least one has Seen == false; an empty
        /// table gives false.
        /// </summary>
        public bool AnyNewNotificationsToShow()
        {
            var LocalNotificationsDatasheet = _MainDataBase.Table<LocalDBNotification>().ToListAsync().Result;
            if (LocalNotificationsDatasheet.Count == 0)
            {
                return false;
            }
            else
            {
                if (LocalNotificationsDatasheet.Where(n => n.Seen == false).Any())
                {
                    return true;
                }
                return false;
            }

        }


        /// <summary>
        /// True when no stored row has this RemoteNotificationId. For example, with stored ids 5
        /// and 7, id 6 gives true and id 7 gives false.
        /// </summary>
        public bool IsNewNotification(int notificationId)
        {
            var LocalNotificationsDatasheet = _MainDataBase.Table<LocalDBNotification>().ToListAsync().Result;
            if (LocalNotificationsDatasheet.Where(n => n.RemoteNotificationId == notificationId).Count() == 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Each get runs a fresh query and returns a new list, so editing the list does not change
        /// the database.
        /// </summary>
        public List<LocalDBNotification> LocalDBNotifications
        {
            get
            {
                return _MainDataBase.Table<LocalDBNotification>().ToListAsync().Result;
            }
        }


        /// <summary>
        /// Stays null until IsUserInfoPresent or SetUserInfo assigns it. The Is...Complete checks
        /// and IsLoginComplete read it without a null check, so one of those two methods must run
        /// first.
        /// </summary>
        public UserAccountInfo MainUserInfoAccount
        {
            get;set;
        } = null!;


        /// <summary>
        /// Queries the table on every access, so each use returns a separate AppState object. A
        /// change only persists if that same object is passed to UpdateAppStateLocallyAsync.
        /// </summary>
        public AppState MainAppState
        {
            get
            {
                return GetAppState();
            }
        }


        public UserAccountInfo VirtualUserInfoAccount
        {
            get
            {
                return GetUserInfo(true);
            }
        }


       /// <summary>
       /// Chooses the main account first: the row whose Id matches LastLoggedInUserId, or else the
       /// last non-virtual row. It then requires all of these: a server user id, a verified phone
       /// or email, roles or non-branch status, both initial pages crossed, and a server user id on
       /// the virtual account.
       /// </summary>
       public bool IsUserInfoPresent()
        {
            if (MainAppState.LastLoggedInUserId != null)
            {
                MainUserInfoAccount = GetUserInfoById((int)MainAppState.LastLoggedInUserId);
            }
            else
            {
                MainUserInfoAccount = GetUserInfo(); //Just takes the last entry.
            }



            if (MainUserInfoAccount == null)
            {
                return false;
            }

            if ((MainUserInfoAccount.ApplicationUserId != null) &&
                (MainUserInfoAccount.HasPhoneNoBeenVerified || MainUserInfoAccount.HasEmailBeenVerified) &&
                (MainUserInfoAccount.DoRolesExist || MainUserInfoAccount.IsNonBranchUser) &&
                MainAppState.HasInitialRolesPageBeenCrossed &&
                MainAppState.HasInitialAccountPageBeenCrossed &&
                (VirtualUserInfoAccount.ApplicationUserId != null)
                )
            {
                return true;
            }

            return false;

        }

        public bool IsRegistrationComplete()
        {
            if (MainUserInfoAccount.ApplicationUserId != null)
            {
                return true;
            }
            return false;
        }


        public bool IsInitialRoleUpdateComplete()
        {
            if ((MainUserInfoAccount.DoRolesExist || MainUserInfoAccount.IsNonBranchUser) && MainAppState.HasInitialRolesPageBeenCrossed)
            {
                return true;
            }
            return false;
        }


        public bool IsInitialUserAccountUpdateComplete()
        {
            if (MainAppState.HasInitialAccountPageBeenCrossed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A missing token returns false without any server call. Otherwise the token is checked by
        /// the server, and the account must also have a user id and a verified phone or email.
        /// </summary>
        public async Task<bool> IsLoginComplete()
        {
            if (MainUserInfoAccount.JWTToken == null)
            {
                return false;
            }

            bool IsValidJWT = false;
            // Sends the token to the "ValidateToken" endpoint through the shared HTTP object,
            // which must already be set.
            if (await StaticReferences.HttpCommsObject!.ValidateToken("ValidateToken", MainUserInfoAccount.JWTToken))
            {
                IsValidJWT = true;
            }

            if ((MainUserInfoAccount.ApplicationUserId != null)
                && (MainUserInfoAccount.HasPhoneNoBeenVerified || MainUserInfoAccount.HasEmailBeenVerified)
                && IsValidJWT)
            {
                return true;
            }

            return false;
        }

        private bool CheckUserInfo(bool IsQueryForVirtualUser = false)
        {
            var result = GetUserInfo(IsQueryForVirtualUser);
            if (result == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Returns the last row in query order, or null on an empty table. The constructor seeds
        /// one row, so after construction this normally does not return null.
        /// </summary>
        private AppState GetAppState()
        {
            var datasheet = _MainDataBase.Table<AppState>().ToListAsync().Result;
            if (datasheet.Count == 0)
            {
                return null!;
            }
            else
            {
                return datasheet.Last();
            }
        }


        /// <summary>
        /// async void, so callers cannot await it or catch its errors. It matches an account on
        /// both the virtual flag and the server user id.
        /// </summary>
        public async void SetUserInfo(string applicationUserId, bool IsQueryForVirtualUser = false)
        {
            Task<List<UserAccountInfo>> datasheet = _MainDataBase.Table<UserAccountInfo>().ToListAsync() as Task<List<UserAccountInfo>>;

            datasheet.Wait();

            var whereEntry = (datasheet.Result.Where(x => (x.IsVirtual == IsQueryForVirtualUser)
            && x.ApplicationUserId == applicationUserId)).FirstOrDefault();

            if (whereEntry == null)
            {
                // The new row keeps default field values, so the user id passed in is not written
                // to it.
                UserAccountInfo userInfo = new UserAccountInfo();
                _MainDataBase.InsertAsync(userInfo).Wait();
                whereEntry = userInfo;
            }

            // Saving the row's Id as LastLoggedInUserId makes IsUserInfoPresent pick this same
            // account on later calls.
            MainUserInfoAccount = whereEntry;

            var AppSate = MainAppState;
            // Id is set by SQLite on insert; a row created just above has it because that insert
            // is waited for.
            AppSate.LastLoggedInUserId = whereEntry.Id;
            await UpdateAppStateLocallyAsync(AppSate);
        }

        public async void UpdateRemoteNotificationToken(string token)
        {
            var AppSate = MainAppState;
            AppSate.RemoteNotificationToken = token;
            await UpdateAppStateLocallyAsync(AppSate);
        }


        private UserAccountInfo GetUserInfoById(int Id)
        {
            Task<List<UserAccountInfo>> datasheet = _MainDataBase.Table<UserAccountInfo>().ToListAsync() as Task<List<UserAccountInfo>>;

            datasheet.Wait();

            var whereEntry = (datasheet.Result.Where(x => x.Id == Id)).FirstOrDefault();

            return whereEntry;
        }


        /// <summary>
        /// Returns the last row with the given IsVirtual flag, or null when there is none.
        /// </summary>
        private UserAccountInfo GetUserInfo(bool IsQueryForVirtualUser = false)
        {
            Task<List<UserAccountInfo>> datasheet = _MainDataBase.Table<UserAccountInfo>().ToListAsync() as Task<List<UserAccountInfo>>;

            datasheet.Wait();

            var whereEntries = (datasheet.Result.Where(x => x.IsVirtual == IsQueryForVirtualUser));

            if (whereEntries == null)
            {
                return null!;
            }
            if (whereEntries.Count() == 0)
            {
                return null!;
            }


            return whereEntries.Last();
        }

        /// <summary>
        /// Returns null, not an empty list, when the notification has no uploads, so callers must
        /// check for null.
        /// </summary>
        public List<LocalDBUploadDTO> GetUploadsForNotification(LocalDBNotification localNotification)
        {
            Task<List<LocalDBUploadDTO>> datasheet = _MainDataBase.Table<LocalDBUploadDTO>().ToListAsync() as Task<List<LocalDBUploadDTO>>;

            datasheet.Wait();

            var whereEntries = datasheet.Result.Where(u => u.RemoteNotificationId == localNotification.RemoteNotificationId).ToList();

            if (whereEntries == null)
            {
                return null!;
            }
            if (whereEntries.Count() == 0)
            {
                return null!;
            }


            return whereEntries;
        }

        /// <summary>
        /// Adds one row per upload, linked by the notification's RemoteNotificationId. A null list
        /// does nothing. If an insert fails, the error is swallowed and rows already inserted are
        /// kept.
        /// </summary>
        public async Task AddUploadsForNotificationAsync(LocalDBNotification localDBNotification, List<UploadDTO> uploadDTOs)
        {
            try
            {
                if (uploadDTOs == null) { return; }

                foreach (var uploadDTO in uploadDTOs)
                {
                    LocalDBUploadDTO localDBUploadDTO = new()
                    {
                        RemoteNotificationId = localDBNotification.RemoteNotificationId,
                        UploadType = uploadDTO.UploadType,
                        Url = uploadDTO.Url
                    };

                    await _MainDataBase.InsertAsync(localDBUploadDTO);
                }


            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// UpdateAsync matches the row by primary key. Any exception is swallowed, so the caller
        /// cannot tell whether the write succeeded.
        /// </summary>
        public async Task UpdateUserInfoAsync(UserAccountInfo entry)
        {
            try
            {
                await _MainDataBase.UpdateAsync(entry);
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Used after changing an object from MainAppState, which already holds the row's key.
        /// Errors are swallowed.
        /// </summary>
        public async Task UpdateAppStateLocallyAsync(AppState appState)
        {
            try
            {
                await _MainDataBase.UpdateAsync(appState);
            }
            catch (Exception ex)
            {

            }
        }


        public async Task UpdateLocalDBNotificationsAsync(LocalDBNotification localDBNotification)
        {
            try
            {
                await _MainDataBase.UpdateAsync(localDBNotification);
            }
            catch (Exception ex)
            {

            }
        }

        public async Task RemoveLocalDBNotificationsAsync(LocalDBNotification localDBNotification)
        {
            try
            {
                await _MainDataBase.DeleteAsync(localDBNotification);
            }
            catch (Exception ex)
            {

            }
        }

        //^^^^^^^^High level abstractions^^^^^^^^^


        public async void CreateUserInfoAsync(UserAccountInfo entry)
        {
            await _MainDataBase.InsertAsync(entry);
        }

        public abstract void ReadAllTables();


        /// <summary>
        /// An Id of 0 means the row has not been stored yet, so it is inserted; any other Id
        /// updates the existing row. Because this is async void, callers such as the notification
        /// sync cannot wait for the write.
        /// </summary>
        public async void SaveOrUpdateAsync(LocalDBObject entry)
        {
            if (entry.Id != 0)
            {
                await _MainDataBase.UpdateAsync(entry);
            }
            else
            {
                await _MainDataBase.InsertAsync(entry);
            }
            // Runs after the insert or update has finished, so the subclass sees the changed row.
            UpdateTable(entry);
        }

        public abstract void UpdateTable(LocalDBObject entry);

        /// <summary>
        /// UpdateTable runs as soon as the delete starts, before it finishes. The returned task
        /// lets the caller wait for the delete itself.
        /// </summary>
        public Task<int> DeleteAsync(LocalDBObject entry)
        {
            var result = _MainDataBase.DeleteAsync(entry);
            UpdateTable(entry);
            return result;
        }
    }
}
