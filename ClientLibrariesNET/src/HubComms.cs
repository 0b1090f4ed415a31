/*
 * Wraps a SignalR HubConnection for invoking hub methods and receiving string messages,
 * reconnecting automatically after delays of 0, 2 and 10 seconds. Listener and group names passed
 * through GetCodedName get the fixed HubGuid prefix, so only names built the same way match.
 * Callers construct the instance, optionally register generic listeners, then call Connect before
 * sending. Connect, disconnect and send errors are swallowed, so failures show only through
 * ConnectionState.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Threading.Tasks;

namespace ClientLibrariesNET
{
    /// <summary>
    /// Callback that receives the string payload of a message delivered to a generic listener.
    /// </summary>
    public delegate void HubGenericDelegate(string data);

    public class HubComms
    {
        /// <summary>
        /// Shared prefix for every coded listener and group name.
        /// </summary>
        private static string HubGuid { get; set; } = "94a9b22f_2765_4050_9780_7402879c326e";

        private HubConnection hubConnection;

        public HubConnectionState ConnectionState => hubConnection.State;

        private string BroadCastListener = "BroadCastMessage";
        private string BroadCastFromUserListener = "BroadCastMessageFromUser";
        private string BroadCastAuthenticatedListener = "BroadCastAuthenticatedMessage";
        

        /// <summary>
        /// The token reaches SignalR through AccessTokenProvider when it connects. This constructor
        /// subscribes none of the broadcast listeners.
        /// </summary>
        public HubComms(string Url, string Token)
        {
            hubConnection = new HubConnectionBuilder()
                .WithUrl(new Uri(Url), (options) =>
                {
                    options.AccessTokenProvider = async () =>
                    {
                        return await Task.Run<string>(() => { return Token; });
                    };

                })
                .WithAutomaticReconnect(new TimeSpan[]
                {
                    TimeSpan.Zero,
                    TimeSpan.FromSeconds(2),
                    TimeSpan.FromSeconds(10)
                })
                .Build();
        }

        
        public HubComms(string Url)
        {
            hubConnection = new HubConnectionBuilder()
                .WithUrl(new Uri(Url))
                .WithAutomaticReconnect(new TimeSpan[]
                {
                    TimeSpan.Zero,
                    TimeSpan.FromSeconds(2),
                    TimeSpan.FromSeconds(10)
                })
                .Build();

            // Subscribes the three broadcast method names to the handlers below.
            RegisterListeners();
        }

        public HubComms(string Url, HubGenericDelegate del) : this(Url)
        {
            // Subscribes del under the coded form of AGenericListener, so senders must target that
            // coded name.
            RegisterGenericListener("AGenericListener", del);
        }

        /// <summary>
        /// For example, the name room1 yields HubGuid, then an underscore, then room1.
        /// </summary>
        public string GetCodedName(string name)
        {
            return HubGuid + "_" + name;
        }

        public void RegisterGenericListener(string listenerName, HubGenericDelegate Del)
        {
            string codedListenerName = GetCodedName(listenerName);
            // On<string> matches only invocations of this name that carry exactly one string
            // argument.
            hubConnection.On<string>(codedListenerName, (data) =>
            {
                Del(data);
            });
        }

        private void RegisterListeners()
        {
            hubConnection.On<string>(BroadCastListener, (message) =>
            {
                
            });

            hubConnection.On<string, string>(BroadCastFromUserListener, (user, message) =>
            {
                
            });

            hubConnection.On<string>(BroadCastAuthenticatedListener, (message) =>
            {
                
            });
        }

        ~HubComms()
        {
            
        }

        private void HubConnection_Received(string obj)
        {
            
        }

        /// <summary>
        /// A start failure is swallowed, so check ConnectionState afterwards to learn whether it
        /// connected.
        /// </summary>
        public async Task Connect()
        {
            try
            {
                await hubConnection.StartAsync();
            }
            catch(Exception)
            {
                
            }
        }

        public async Task Disconnect()
        {
            try
            {
                await hubConnection.StopAsync();
            }
            catch(Exception)
            {
                
            }
        }

        public async Task AddUserToGroup(string groupName)
        {
            string codedGroupName = GetCodedName(groupName);
            try
            {
                // SendMessage takes the message first and the hub method second, so AddToGroup
                // receives the coded group name as its argument.
                await SendMessage(codedGroupName, "AddToGroup");
            }
            catch (Exception)
            {
                
            }
        }

        public async Task RemoveUserFromGroup(string groupName)
        {
            string codedGroupName = GetCodedName(groupName);
            try
            {
                await SendMessage(codedGroupName, "RemoveFromGroup");
            }
            catch (Exception)
            {
                
            }
        }

        public async Task SendMessage(string message, string hubEndPoint)
        {
            try
            {
                await hubConnection.InvokeAsync(hubEndPoint, message);
            }
            catch (Exception)
            {
                
            }
        }

        public async Task SendMessage(string userId, string message, string hubEndPoint)
        {
            try
            {
                // The hub method receives two arguments in order, userId then message.
                await hubConnection.InvokeAsync(hubEndPoint, userId, message);
            }
            catch (Exception)
            {
                
            }
        }

        public async Task SendMessageToGenericListener(string groupName, string listener, string message, string senderName, string hubEndPoint)
        {
            string codedGroupName = GetCodedName(groupName);
            string codedListener = GetCodedName(listener);
            try
            {
                // Group and listener names are coded, while message and senderName are sent as
                // given, in the order group, message, sender, listener.
                await hubConnection.InvokeAsync(hubEndPoint, codedGroupName, message, senderName, codedListener);
            }
            catch (Exception)
            {
                
            }
        }
    }
}
