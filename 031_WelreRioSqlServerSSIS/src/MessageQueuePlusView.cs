/*
 * Provides the property-grid page that edits a MessageQueueTaskPlus in the SSIS designer, showing
 * only the settings that apply to the chosen action and the current choices. The host calls
 * OnInitialize, which wraps the TaskHost in a MessageQueuePlusNode and copies the task's values
 * into it with LoadProps; OnCommit copies them back with StoreProps. The node is its own type
 * descriptor: GetProperties takes the reflected properties and keeps those whose ActionType
 * attribute matches the current action and whose named boolean predicates hold. It then orders
 * them by PropertyOrder and appends the properties supplied by the selected message queue
 * connection. Changing the connection name acquires that connection and swaps in its property set,
 * and the node, that set and the grid all follow the current action.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using WelreRio.MessageQueue;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using ListAttribute = WelreRio.SqlServer.SSIS.Attributes.ListAttribute;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Hosts a single BasePropertyGrid and hands it a MessageQueuePlusNode; all editing state lives
    /// in the node, and the view only relays the designer's initialize and commit calls to it.
    /// </summary>
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://docs.example/ssis/message-queue-task")]
    internal sealed class MessageQueuePlusView : UserControl, IDisposable, Microsoft.DataTransformationServices.Controls.IDTSTaskUIView
    {
        internal sealed class MessageQueuePlusNode : ExpandableObjectConverter, IDisposable, ICustomTypeDescriptor,
            ISelectionNode
        {
            /// <summary>
            /// Host name and description; LoadProps reads them from the TaskHost, and StoreProps
            /// writes them back to the TaskHost, not to the inner task.
            /// </summary>
            private string name;
            private string description;
            /// <summary>
            /// Starts as Receive, so before LoadProps runs the filter works against the
            /// receive-side properties; LoadProps replaces it with the task's stored action.
            /// </summary>
            private MessageQueueTaskPlus.ActionTypes action = MessageQueueTaskPlus.ActionTypes.Receive;
            /// <summary>
            /// Like the other enum fields without an initializer, this holds the enum's default
            /// value until LoadProps copies in the task's setting.
            /// </summary>
            private MessageQueueTaskPlus.ConfirmReceivingOfMessageType confirmationMode;
            private MessageQueueTaskPlus.DestinationMessageTypes destinationMessageType;
            /// <summary>
            /// Key, header and message-context sources and destinations start as Variable, so of
            /// each Variable/File pair the Variable property is the one that passes the filter
            /// until another type is chosen.
            /// </summary>
            private MessageQueueTaskPlus.DestinationKeyTypes destinationKeyType = MessageQueueTaskPlus.DestinationKeyTypes.Variable;

            private MessageQueueTaskPlus.DestinationHeaderTypes destinationHeaderType =
                MessageQueueTaskPlus.DestinationHeaderTypes.Variable;

            private MessageQueueTaskPlus.DestinationMessageContextTypes destinationMessageContextType =
                MessageQueueTaskPlus.DestinationMessageContextTypes.Variable;

            private MessageQueueTaskPlus.SourceMessageTypes sourceMessageType;
            private MessageQueueTaskPlus.SourceKeyTypes sourceKeyType = MessageQueueTaskPlus.SourceKeyTypes.Variable;
            private MessageQueueTaskPlus.SourceHeaderTypes sourceHeaderType = MessageQueueTaskPlus.SourceHeaderTypes.Variable;

            private MessageQueueTaskPlus.SourceMessageContextTypes sourceMessageContextType =
                MessageQueueTaskPlus.SourceMessageContextTypes.Variable;

            /// <summary>
            /// Drives VariableType: Text means String variables, any other content type means
            /// Object variables.
            /// </summary>
            private MessageQueueTaskPlus.MessageContentTypes messageContentType;
            /// <summary>
            /// Paths and variable names start as empty strings rather than null; RefreshConnection
            /// treats an empty connection name as no connection and skips the lookup.
            /// </summary>
            private string messageQueueConnection = string.Empty;
            private string sourceMessageFile = string.Empty;
            private string sourceMessageVariable = string.Empty;
            private string targetMessageFile = string.Empty;
            private string targetMessageVariable = string.Empty;
            private string targetKeyFile = string.Empty;
            private string targetKeyVariable = string.Empty;
            private string sourceKeyFile = string.Empty;
            private string sourceKeyVariable = string.Empty;
            private string targetHeaderFile = string.Empty;
            private string targetHeaderVariable = string.Empty;
            private string sourceHeaderFile = string.Empty;
            private string sourceHeaderVariable = string.Empty;
            private string targetMessageContextFile = string.Empty;
            private string targetMessageContextVariable = string.Empty;
            private string sourceMessageContextFile = string.Empty;
            private string sourceMessageContextVariable = string.Empty;
            private string messageIsReceivedVariable = string.Empty;
            /// <summary>
            /// Holds a display key from the encodings table, not the encoding value stored in the
            /// task; LoadProps and StoreProps translate between the two.
            /// </summary>
            private string messageEncoding = string.Empty;
            /// <summary>
            /// Starting at 1 keeps _IsBatchMode false, so the single-message destination properties
            /// are shown and BatchMessagesVariable stays hidden until a larger size is entered.
            /// </summary>
            private int batchSize = 1;
            private string batchMessagesVariable = string.Empty;
            /// <summary>
            /// Overwrite flags start as true; each one is shown only when its destination is a file
            /// and the task is not in batch mode.
            /// </summary>
            private bool overwriteMessageExisting = true;
            private bool overwriteKeyExisting = true;
            private bool overwriteHeaderExisting = true;
            private bool overwriteMessageContextExisting = true;
            private bool closeConnection;
            /// <summary>
            /// Initial receive timeout; the ReceiveTimeout setter never lets it drop below zero.
            /// </summary>
            private int receiveTimeout = 10000;
            /// <summary>
            /// The designer's task host; LoadProps and StoreProps read and write its Name,
            /// Description and InnerObject, which must be a MessageQueueTaskPlus.
            /// </summary>
            private TaskHost host;
            /// <summary>
            /// Used by RefreshConnection to list the package connections and find the one named by
            /// MessageQueueConnection.
            /// </summary>
            private IDtsConnectionService connectionService;
            /// <summary>
            /// Required at construction; the constructor throws when the host's site does not
            /// supply it.
            /// </summary>
            private IDtsVariableService variableService;
            /// <summary>
            /// The same grid instance the outer view owns; the node binds itself to it in
            /// RefreshConnection and calls Refresh on it whenever Action changes.
            /// </summary>
            private readonly BasePropertyGrid propertyGrid;
            /// <summary>
            /// Property set exposed by the acquired queue connection. It stays null until a named
            /// connection is found and yields an IConnection whose properties are a
            /// ConnectionUIPropertiesSet. Every use is null-checked, so a missing set hides the
            /// connection-specific properties and makes the availability predicates false.
            /// </summary>
            private ConnectionUIPropertiesSet connectionProperties;

            /// <summary>
            /// Two-way table between display keys and encoding values, filled in the constructor.
            /// LoadProps looks it up by value, StoreProps by key, and GetEncodings lists its
            /// entries for the dropdown.
            /// </summary>
            private DualHashtable encodings;

            /// <summary>
            /// Requires b to be the designer's IDtsConnectionService and the site of a to supply
            /// IDtsVariableService. It throws ArgumentNullException with a formatted message when
            /// either is missing, while an object of another type fails the cast instead.
            /// </summary>
            public MessageQueuePlusNode(TaskHost a, object b, BasePropertyGrid c)
            {
                this.host = a;
                IDtsConnectionService dtsConnectionService = (IDtsConnectionService)b;
                if (dtsConnectionService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, (object)"ConnectionService"));
                this.connectionService = dtsConnectionService;
                this.variableService = a.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (this.variableService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, (object)"VariableService"));
                this.propertyGrid = c;
                // Runs while messageQueueConnection is still empty, so no connection is looked up;
                // the call only binds this node to the grid with categorized sorting. The real
                // connection is resolved later, when LoadProps assigns MessageQueueConnection.
                this.RefreshConnection(this.messageQueueConnection);
                // LoadProps must not run before this line, because it looks up the stored encoding
                // in this table.
                encodings = UtilsUI.LoadEncodings();
            }

            /// <summary>
            /// Display order for the node's own properties: PropertyDescriptorCollection.Sort puts
            /// properties named here first, in this order, and the rest alphabetically after them.
            /// Connection properties are appended after this sorted block, so their position does
            /// not depend on this list.
            /// </summary>
            private static readonly string[] PropertyOrder =
            {
                "MessageQueueConnection",
                "CloseConnection",
                "Action",
                "ConnectionDependentPropertyGroup",
                "Debugger",
                "BrokerSpecificParameters",
                "MSMQMessageProperties",
                "MSMQMessageFormat",
                "MSMQMessageHeaderPropertyGroup",
                "MSMQHeaderPrio",
                "MSMQHeaderLabel",
                "MSMQHeaderMessageType",
                "MSMQHeaderAuthenticationLevel",
                "MSMQHeaderDelivery",
                "MSMQHeaderTrancat",
                "MSMQHeaderSender",
                "MSMQHeaderReceiver",
                "MSMQHeaderReceiveCat",
                "MSMQHeaderReceiverSysmgm",
                "MSMQHeaderConnFault",
                "MSMQHeaderApplic",
                "MSMQHeaderApplicTag",
                "MSMQHeaderCorrelId",
                "MSMQHeaderResponseAdm",
                "MSMQHeaderAcknowlAdm",
                "MSMQHeaderConfirmArr",
                "MSMQHeaderConfirmReceive",
                "MSMQHeaderConfirmRead",
                "MSMQMessageFormats",
                "MSMQMessageParametersRevid",
                "MSMQMessageParametersXml",
                "MSMQMessageParametersBin",
                "MSMQMessageParametersActMess",
                "MSMQMessageParametersActvName",
                "MSMQMessageParametersActvType",
                "MSMQMessageParametersActvFriendly",
                "MSMQMessageParametersActvImprovidScheme",
                "MSMQMessageParametersActvVersion",
                "MSMQMessageActivityIdParametersLog",
            };

            /// <summary>
            /// Forwards to Dispose, which releases nothing, so finalization does no cleanup work.
            /// </summary>
            ~MessageQueuePlusNode()
            {
                this.Dispose();
            }

            /// <summary>
            /// Copies the task's state into the node, and the order of assignments matters.
            /// MessageContentType is set before the message and key variable names because its
            /// setter clears them. MessageQueueConnection is set before BrokerSpecificParameters,
            /// QueueId and AdditionalOptions because its setter acquires the connection and creates
            /// the property set those calls write into.
            /// </summary>
            public void LoadProps()
            {
                this.Name = this.host.Name;
                this.Description = this.host.Description;
                // Hard cast; OnInitialize has already checked that InnerObject is a
                // MessageQueueTaskPlus.
                MessageQueueTaskPlus innerObject = (MessageQueueTaskPlus)this.host.InnerObject;
                // Going through the property also calls SetAction on connectionProperties, which
                // is still null on a freshly built node, and refreshes the grid.
                this.Action = innerObject.Action;
                // Must precede the variable names below, because this setter empties the message
                // and key variable fields.
                this.MessageContentType = innerObject.MessageContentType;
                // The stored value is upper-cased before the reverse lookup, so a stored value in
                // any letter case, such as utf-8, is looked up as UTF-8.
                MessageEncoding = (string)encodings.ValueToKey[innerObject.MessageEncoding.ToUpper()];
                this.OverwriteMessageExisting = innerObject.OverwriteMessageExisting;
                this.OverwriteKeyExisting = innerObject.OverwriteKeyExisting;
                this.OverwriteHeaderExisting = innerObject.OverwriteHeaderExisting;
                this.OverwriteMessageContextExisting = innerObject.OverwriteMessageContextExisting;
                this.SourceMessageType = innerObject.SourceMessageType;
                this.DestinationMessageType = innerObject.DestinationMessageType;
                this.SourceKeyType = innerObject.SourceKeyType;
                this.DestinationKeyType = innerObject.DestinationKeyType;
                this.SourceHeaderType = innerObject.SourceHeaderType;
                this.DestinationHeaderType = innerObject.DestinationHeaderType;
                this.SourceMessageContextType = innerObject.SourceMessageContextType;
                this.DestinationMessageContextType = innerObject.DestinationMessageContextType;
                this.SourceMessageFile = innerObject.SourceMessageFile;
                this.SourceMessageVariable = innerObject.SourceMessageVariable;
                this.TargetMessageFile = innerObject.TargetMessageFile;
                this.TargetMessageVariable = innerObject.TargetMessageVariable;
                this.SourceKeyFile = innerObject.SourceKeyFile;
                this.SourceKeyVariable = innerObject.SourceKeyVariable;
                this.TargetKeyFile = innerObject.TargetKeyFile;
                this.TargetKeyVariable = innerObject.TargetKeyVariable;
                this.SourceHeaderVariable = innerObject.SourceHeaderVariable;
                this.SourceHeaderFile = innerObject.SourceHeaderFile;
                this.TargetHeaderVariable = innerObject.TargetHeaderVariable;
                this.TargetHeaderFile = innerObject.TargetHeaderFile;
                this.SourceMessageContextVariable = innerObject.SourceMessageContextVariable;
                this.SourceMessageContextFile = innerObject.SourceMessageContextFile;
                this.TargetMessageContextVariable = innerObject.TargetMessageContextVariable;
                this.TargetMessageContextFile = innerObject.TargetMessageContextFile;
                // BatchSize and ReceiveTimeout clamp on assignment, so a stored value outside
                // their range is corrected as it loads and is written back corrected by
                // StoreProps.
                this.BatchSize = innerObject.BatchSize;
                this.BatchMessagesVariable = innerObject.BatchMessagesVariable;
                // Assigning through the property runs RefreshConnection when the name differs from
                // the current one. That acquires the connection and passes the action loaded above
                // to its property set.
                this.MessageQueueConnection = innerObject.MessageQueueConnection;
                // Relies on the property set created by the previous line; without one, the setter
                // drops the string.
                this.BrokerSpecificParameters = innerObject.BrokerSpecificParameters;
                this.ReceiveTimeout = innerObject.ReceiveTimeout;
                this.MessageIsReceivedVariable = innerObject.MessageIsReceivedVariable;
                ((IConnectionUIPropertiesSet)connectionProperties)?.SetQueueId(innerObject.QueueId);
                ((IConnectionUIPropertiesSet)connectionProperties)?.SetAdditionalOptions(innerObject.AdditionalOptions);
                this.CloseConnection = innerObject.CloseConnection;
                this.ConfirmationMode = innerObject.ConfirmationMode;
            }

            /// <summary>
            /// Writes the node's state back, with name and description going to the host and
            /// everything else to the inner task. QueueId and AdditionalOptions become null when no
            /// connection property set exists. BrokerSpecificParameters receives whatever the set
            /// serializes for the current action, or null without a set.
            /// </summary>
            public void StoreProps()
            {
                // Name and Description belong to the TaskHost itself, not to the inner task.
                this.host.Name = this.Name;
                this.host.Description = this.Description;
                MessageQueueTaskPlus innerObject = (MessageQueueTaskPlus)this.host.InnerObject;
                innerObject.Action = this.Action;
                // Reverse of the mapping in LoadProps: display key to stored encoding value. A
                // stored name that is not listed has no key and stays as it is.
                if (this.MessageEncoding != null)
                    innerObject.MessageEncoding = (string)encodings[this.MessageEncoding];
                innerObject.MessageContentType = this.MessageContentType;
                innerObject.OverwriteMessageExisting = this.OverwriteMessageExisting;
                innerObject.OverwriteKeyExisting = this.OverwriteKeyExisting;
                innerObject.OverwriteHeaderExisting = this.OverwriteHeaderExisting;
                innerObject.OverwriteMessageContextExisting = this.OverwriteMessageContextExisting;
                innerObject.SourceMessageType = this.SourceMessageType;
                innerObject.SourceKeyType = this.SourceKeyType;
                innerObject.DestinationMessageType = this.DestinationMessageType;
                innerObject.DestinationKeyType = this.DestinationKeyType;
                innerObject.SourceMessageVariable = this.SourceMessageVariable;
                innerObject.SourceMessageFile = this.SourceMessageFile;
                innerObject.TargetMessageVariable = this.TargetMessageVariable;
                innerObject.TargetMessageFile = this.TargetMessageFile;
                innerObject.SourceKeyVariable = this.SourceKeyVariable;
                innerObject.SourceKeyFile = this.SourceKeyFile;
                innerObject.TargetKeyVariable = this.TargetKeyVariable;
                innerObject.TargetKeyFile = this.TargetKeyFile;
                innerObject.SourceHeaderVariable = this.SourceHeaderVariable;
                innerObject.SourceHeaderFile = this.SourceHeaderFile;
                innerObject.TargetHeaderVariable = this.TargetHeaderVariable;
                innerObject.TargetHeaderFile = this.TargetHeaderFile;
                innerObject.SourceHeaderType = this.SourceHeaderType;
                innerObject.DestinationHeaderType = this.DestinationHeaderType;
                innerObject.SourceMessageContextVariable = this.SourceMessageContextVariable;
                innerObject.SourceMessageContextFile = this.SourceMessageContextFile;
                innerObject.TargetMessageContextVariable = this.TargetMessageContextVariable;
                innerObject.TargetMessageContextFile = this.TargetMessageContextFile;
                innerObject.SourceMessageContextType = this.SourceMessageContextType;
                innerObject.DestinationMessageContextType = this.DestinationMessageContextType;
                innerObject.BatchSize = this.BatchSize;
                innerObject.BatchMessagesVariable = this.BatchMessagesVariable;
                innerObject.MessageQueueConnection = this.MessageQueueConnection;
                innerObject.BrokerSpecificParameters = this.BrokerSpecificParameters;
                innerObject.ReceiveTimeout = this.ReceiveTimeout;
                innerObject.MessageIsReceivedVariable = this.MessageIsReceivedVariable;
                // The null-conditional call stores null rather than keeping the task's old value
                // when no property set exists.
                innerObject.QueueId = ((IConnectionUIPropertiesSet)connectionProperties)?.GetQueueId();
                innerObject.AdditionalOptions = ((IConnectionUIPropertiesSet)connectionProperties)?.GetAdditionalOptions();
                innerObject.CloseConnection = this.CloseConnection;
                innerObject.ConfirmationMode = this.ConfirmationMode;
            }

            /// <summary>
            /// Holds no resources; it is reached from the node's finalizer and from the view's
            /// IDisposable.Dispose.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// These ICustomTypeDescriptor members defer to TypeDescriptor with noCustomTypeDesc
            /// set to true. That makes TypeDescriptor describe this object by reflection instead of
            /// calling back into these methods, which would recurse without end. Only GetProperties
            /// adds behavior of its own.
            /// </summary>
            public AttributeCollection GetAttributes()
            {
                return TypeDescriptor.GetAttributes(this, true);
            }

            public string GetClassName()
            {
                return TypeDescriptor.GetClassName(this, true);
            }

            public string GetComponentName()
            {
                return TypeDescriptor.GetComponentName(this, true);
            }

            public TypeConverter GetConverter()
            {
                return TypeDescriptor.GetConverter(this, true);
            }

            public EventDescriptor GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(this, true);
            }

            public PropertyDescriptor GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(this, true);
            }

            public object GetEditor(Type a)
            {
                return TypeDescriptor.GetEditor(this, a, true);
            }

            public EventDescriptorCollection GetEvents(Attribute[] a)
            {
                return TypeDescriptor.GetEvents(this, a, true);
            }

            public EventDescriptorCollection GetEvents()
            {
                return TypeDescriptor.GetEvents(this, true);
            }

            /// <summary>
            /// Both overloads lead to the same filtered list, so the grid sees one set whichever
            /// overload it calls.
            /// </summary>
            public PropertyDescriptorCollection GetProperties()
            {
                return this.GetProperties(new Attribute[0]);
            }

            /// <summary>
            /// Reports this node as the owner of every descriptor, including the ones merged in
            /// from the connection property set.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor propertyDescriptor)
            {
                return this;
            }

            /// <summary>
            /// Concatenates the collections in order and skips null entries. The second entry is
            /// null when no connection property set exists, which leaves just the node's own
            /// filtered properties. Names appearing in both collections are not merged.
            /// </summary>
            private static ArrayList MergeProperties(PropertyDescriptorCollection[] a)
            {
                ArrayList arrayList = new ArrayList();
                foreach (PropertyDescriptorCollection descriptorCollection in a)
                {
                    if (descriptorCollection != null)
                    {
                        foreach (PropertyDescriptor propertyDescriptor in descriptorCollection)
                            arrayList.Add(propertyDescriptor);
                    }
                }

                return arrayList;
            }

            /// <summary>
            /// Called by name through the List attribute on MessageEncoding to fill its dropdown;
            /// the entries are sorted before being returned as an array.
            /// </summary>
            public object[] GetEncodings()
            {
                ArrayList ol = encodings.OrderedList;
                ol.Sort();
                return ol.ToArray();
            }

            /// <summary>
            /// Rebuilt on every call, so it always reflects the current action and field values.
            /// For example, with action Receive and batchSize 5, TargetMessageVariable fails its
            /// _IsBatchMode==false condition and is dropped while BatchMessagesVariable is kept.
            /// The attribute filter argument is not applied.
            /// </summary>
            public PropertyDescriptorCollection GetProperties(Attribute[] a)
            {
                // An empty attribute array with noCustomTypeDesc true fetches every reflected
                // property without re-entering this descriptor; FilterByAction then picks
                // descriptors out of this collection by name.
                PropertyDescriptorCollection allProperties = TypeDescriptor.GetProperties(this, new Attribute[0], true);
                PropertyDescriptorCollection descriptorCollection1 =
                    FilterByAction(action, allProperties).Sort(MessageQueuePlusView.MessageQueuePlusNode.PropertyOrder);
                // Connection-specific properties follow the ordered node properties and are not
                // filtered by action here.
                PropertyDescriptorCollection descriptorCollection2 = new PropertyDescriptorCollection((PropertyDescriptor[])MessageQueuePlusView.MessageQueuePlusNode.MergeProperties(new PropertyDescriptorCollection[2]
                  {
            descriptorCollection1,
                    connectionProperties?.GetProperties()
                }).ToArray(typeof(PropertyDescriptor)));
                return descriptorCollection2;
            }

            /// <summary>
            /// Name and Description carry no ActionType attribute, so FilterByAction keeps them for
            /// every action.
            /// </summary>
            [SortedLocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory", (ushort) 1, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get
                {
                    return this.name;
                }
                set
                {
                    this.name = value;
                }
            }

            [SortedLocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory", (ushort) 1, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get
                {
                    return this.description;
                }
                set
                {
                    this.description = value;
                }
            }

            /// <summary>
            /// Chosen through ConnectionEditor among connections of the types listed by
            /// MessageQueueConnectionType. RefreshProperties.All makes the grid re-query the list
            /// after a change, which brings in the new connection's properties.
            /// </summary>
            [TypeConverter(typeof(ConnectionEditor))]
            [Connection("MessageQueueConnectionType")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "MessageQueueConnection")]
            [Browsable(true)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "MessageQueueConnectionDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public string MessageQueueConnection
            {
                get
                {
                    return this.messageQueueConnection;
                }
                set
                {
                    // Assigning the same name again returns early, so the connection is not
                    // acquired again and the grid is not rebound.
                    if (!(this.messageQueueConnection != value))
                        return;
                    this.messageQueueConnection = value;
                    this.RefreshConnection(this.messageQueueConnection);
                }
            }

            /// <summary>
            /// Only the ConfirmDelivery action shows this property, but LoadProps and StoreProps
            /// copy it for every action.
            /// </summary>
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "CloseConnectionDescription")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            [Browsable(true)]
            [ActionType(MessageQueueTaskPlus.ActionTypes.ConfirmDelivery)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "CloseConnection")]
            public bool CloseConnection
            {
                get
                {
                    return this.closeConnection;
                }
                set
                {
                    this.closeConnection = value;
                }
            }

            /// <summary>
            /// Almost every other property is filtered by this value. The setter therefore passes
            /// it to the connection property set and refreshes the grid so the visible list changes
            /// at once.
            /// </summary>
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "ActionDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "Action")]
            [RefreshProperties(RefreshProperties.All)]
            public MessageQueueTaskPlus.ActionTypes Action
            {
                get
                {
                    return this.action;
                }
                set
                {
                    this.action = value;
                    ((IConnectionUIPropertiesSet)connectionProperties)?.SetAction(this.action);
                    // Refresh makes the grid read the list again through GetProperties;
                    // propertyGrid comes from the constructor argument.
                    this.propertyGrid.Refresh();
                }
            }

            /// <summary>
            /// Shown for Send and Receive only.
            /// </summary>
            [ActionType(MessageQueueTaskPlus.ActionTypes.Send, MessageQueueTaskPlus.ActionTypes.Receive)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "MessageContentType")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "MessageContentTypeDescription")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            public MessageQueueTaskPlus.MessageContentTypes MessageContentType
            {
                get
                {
                    return this.messageContentType;
                }
                set
                {
                    // The message and key variables are chosen against VariableType, which
                    // switches between String and Object with the content type. Clearing them
                    // means a variable picked for one type does not carry over to the other.
                    // Header and message-context variables are left alone because their allowed
                    // types do not depend on content type.
                    this.messageContentType = value;
                    this.targetMessageVariable = string.Empty;
                    this.sourceMessageVariable = string.Empty;
                    this.targetKeyVariable = string.Empty;
                    this.sourceKeyVariable = string.Empty;
                }
            }

            /// <summary>
            /// Shown for Send and Receive only while the content type is Text. Choices come from
            /// GetEncodings through the List attribute, and the chosen string is a display key that
            /// StoreProps maps to the stored encoding.
            /// </summary>
            [ActionType("_IsMessageContentTypeText==true", MessageQueueTaskPlus.ActionTypes.Send,
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "MessageEncoding")]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "MessageEncodingTypeDescription")]
            [List("GetEncodings")]
            [TypeConverter(typeof(ListConverter))]
            public string MessageEncoding
            {
                get
                {
                    return this.messageEncoding;
                }
                set
                {
                    this.messageEncoding = value;
                }
            }

            /// <summary>
            /// Receive-only; no upper bound is applied.
            /// </summary>
            [ActionType(MessageQueueTaskPlus.ActionTypes.Receive)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "ReceiveTimeoutDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "ReceiveTimeout")]
            public int ReceiveTimeout
            {
                get
                {
                    return this.receiveTimeout;
                }
                set
                {
                    // Negative input is clamped to 0: -500 becomes 0, while 0 and 15000 are kept
                    // as given.
                    if (value < 0)
                    {
                        this.receiveTimeout = 0;
                    }
                    else
                    {
                        this.receiveTimeout = value;
                    }
                }
            }

            /// <summary>
            /// Receive-only; the setter just stores the value and triggers no other change.
            /// </summary>
            [ActionType(MessageQueueTaskPlus.ActionTypes.Receive)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "ConfirmReceivingOfMessage")]
            [Browsable(true)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "ConfirmReceivingOfMessageDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public MessageQueueTaskPlus.ConfirmReceivingOfMessageType ConfirmationMode
            {
                get
                {
                    return this.confirmationMode;
                }
                set
                {
                    this.confirmationMode = value;
                }
            }

            /// <summary>
            /// Hidden and read-only in the grid; it is the string form of the connection property
            /// set that moves those values to and from the task. The getter builds the string for
            /// the current action.
            /// </summary>
            [Browsable(false)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            [ReadOnly(true)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "BrokerSpecificParametersDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "BrokerSpecificParameters")]
            public string BrokerSpecificParameters
            {
                get
                {
                    // Without a connection property set the getter returns null and the setter
                    // does nothing.
                    return ((IConnectionUIPropertiesSet)connectionProperties)?.GetBrokerSpecificParameterString(this.action);
                }
                set
                {
                    ((IConnectionUIPropertiesSet)connectionProperties)?.SetPropertiesValueFromBrokerSpecificParameterString(value);
                }
            }

            /// <summary>
            /// Send-only. Through _IsMessageSourceVariable it decides whether SourceMessageVariable
            /// or SourceMessageFile is shown, and RefreshProperties.All makes the swap appear
            /// immediately.
            /// </summary>
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceMessageTypeDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceMessageType")]
            [Browsable(true)]
            [ActionType(MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [RefreshProperties(RefreshProperties.All)]
            public MessageQueueTaskPlus.SourceMessageTypes SourceMessageType
            {
                get
                {
                    return this.sourceMessageType;
                }
                set
                {
                    this.sourceMessageType = value;
                }
            }

            /// <summary>
            /// Shown for Send when the message source is not Variable; the connection editor offers
            /// the types named by FileConnectionType.
            /// </summary>
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceMessageFileDescription")]
            [ActionType("_IsMessageSourceVariable==false", MessageQueueTaskPlus.ActionTypes.Send)]
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceMessageFile")]
            [Connection("FileConnectionType")]
            public string SourceMessageFile
            {
                get
                {
                    return this.sourceMessageFile;
                }
                set
                {
                    this.sourceMessageFile = value;
                }
            }

            /// <summary>
            /// Shown for Send when the message source is Variable. The Variable attribute names
            /// VariableType, which supplies the allowed variable type to the picker.
            /// </summary>
            [TypeConverter(typeof(VariableEditor))]
            [Browsable(true)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceMessageVariableDescription")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [Variable("VariableType", false)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceMessageVariable")]
            [ActionType("_IsMessageSourceVariable==true", MessageQueueTaskPlus.ActionTypes.Send)]
            public string SourceMessageVariable
            {
                get
                {
                    return this.sourceMessageVariable;
                }
                set
                {
                    this.sourceMessageVariable = value;
                }
            }

            /// <summary>
            /// Receive-only and hidden in batch mode, that is when BatchSize is above 1. It chooses
            /// between TargetMessageVariable and the TargetMessageFile and OverwriteMessageExisting
            /// pair.
            /// </summary>
            [Browsable(true)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "DestinationMessageTypeDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "DestinationMessageType")]
            [RefreshProperties(RefreshProperties.All)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [ActionType("_IsBatchMode==false", MessageQueueTaskPlus.ActionTypes.Receive)]
            public MessageQueueTaskPlus.DestinationMessageTypes DestinationMessageType
            {
                get
                {
                    return this.destinationMessageType;
                }
                set
                {
                    this.destinationMessageType = value;
                }
            }

            /// <summary>
            /// Receive-only, shown when the connection reports key support and the task is not in
            /// batch mode. A condition without an == part, like _IsKeyAvailable, has to be true.
            /// </summary>
            [ActionType("_IsKeyAvailable,_IsBatchMode==false", MessageQueueTaskPlus.ActionTypes.Receive)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "DestinationKeyTypeDescription")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "DestinationKeyType")]
            [Browsable(true)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            public MessageQueueTaskPlus.DestinationKeyTypes DestinationKeyType
            {
                get
                {
                    return this.destinationKeyType;
                }
                set
                {
                    this.destinationKeyType = value;
                }
            }

            /// <summary>
            /// Appears only when the key goes to a file: the destination is neither Variable nor
            /// None, and the task is not in batch mode.
            /// </summary>
            [Browsable(true)]
            [ActionType("_IsKeyTargetVariable==false,_IsKeyTargetNone==false,_IsBatchMode==false",
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "OverwriteKeyDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "OverwriteKeyExisting")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            public bool OverwriteKeyExisting
            {
                get
                {
                    return this.overwriteKeyExisting;
                }
                set
                {
                    this.overwriteKeyExisting = value;
                }
            }

            /// <summary>
            /// Header counterpart of DestinationKeyType; writing _IsHeaderAvailable==true has the
            /// same effect as naming the predicate alone.
            /// </summary>
            [ActionType("_IsHeaderAvailable==true,_IsBatchMode==false", MessageQueueTaskPlus.ActionTypes.Receive)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "DestinationHeaderTypeDescription")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "DestinationHeaderType")]
            [Browsable(true)]
            public MessageQueueTaskPlus.DestinationHeaderTypes DestinationHeaderType
            {
                get
                {
                    return this.destinationHeaderType;
                }
                set
                {
                    this.destinationHeaderType = value;
                }
            }

            /// <summary>
            /// Message-context counterpart of DestinationKeyType; hidden when there is no
            /// connection property set, because _IsMessageContextAvailable is then false.
            /// </summary>
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "DestinationMessageContextType")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [ActionType("_IsMessageContextAvailable,_IsBatchMode==false", MessageQueueTaskPlus.ActionTypes.Receive)]
            [Browsable(true)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "DestinationMessageContextTypeDescription")]
            public MessageQueueTaskPlus.DestinationMessageContextTypes DestinationMessageContextType
            {
                get
                {
                    return this.destinationMessageContextType;
                }
                set
                {
                    this.destinationMessageContextType = value;
                }
            }

            /// <summary>
            /// Receive, Variable destination, single-message mode only; MessageContentType's setter
            /// clears it.
            /// </summary>
            [Browsable(true)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TargetMessageVariableDescription")]
            [ActionType("_IsMessageTargetVariable==true,_IsBatchMode==false", MessageQueueTaskPlus.ActionTypes.Receive)]
            [TypeConverter(typeof(VariableEditor))]
            [Variable("VariableType", false)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "TargetMessageVariable")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            public string TargetMessageVariable
            {
                get
                {
                    return this.targetMessageVariable;
                }
                set
                {
                    this.targetMessageVariable = value;
                }
            }

            /// <summary>
            /// Send-side key source, shown only when the connection supports keys; choosing None
            /// hides both SourceKeyVariable and SourceKeyFile.
            /// </summary>
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceKeyTypeDescription")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceKeyType")]
            [Browsable(true)]
            [ActionType("_IsKeyAvailable", MessageQueueTaskPlus.ActionTypes.Send)]
            public MessageQueueTaskPlus.SourceKeyTypes SourceKeyType
            {
                get
                {
                    return this.sourceKeyType;
                }
                set
                {
                    this.sourceKeyType = value;
                }
            }

            /// <summary>
            /// Send-side header source, shown only when the connection supports headers; None hides
            /// both header source properties.
            /// </summary>
            [RefreshProperties(RefreshProperties.All)]
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceHeaderType")]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceHeaderTypeDescription")]
            [ActionType("_IsHeaderAvailable", MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            public MessageQueueTaskPlus.SourceHeaderTypes SourceHeaderType
            {
                get
                {
                    return this.sourceHeaderType;
                }
                set
                {
                    this.sourceHeaderType = value;
                }
            }

            /// <summary>
            /// Send-side message-context source, shown only when the connection supports message
            /// contexts; None hides both of its source properties.
            /// </summary>
            [Browsable(true)]
            [ActionType("_IsMessageContextAvailable", MessageQueueTaskPlus.ActionTypes.Send)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceMessageContextType")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceMessageContextTypeDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public MessageQueueTaskPlus.SourceMessageContextTypes SourceMessageContextType
            {
                get
                {
                    return this.sourceMessageContextType;
                }
                set
                {
                    this.sourceMessageContextType = value;
                }
            }

            /// <summary>
            /// Appears only when the header goes to a file and the task is not in batch mode.
            /// </summary>
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "OverwriteHeaderExisting")]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "OverwriteHeaderDescription")]
            [ActionType("_IsHeaderTargetVariable==false,_IsHeaderTargetNone==false,_IsBatchMode==false",
                MessageQueueTaskPlus.ActionTypes.Receive)]
            public bool OverwriteHeaderExisting
            {
                get
                {
                    return this.overwriteHeaderExisting;
                }
                set
                {
                    this.overwriteHeaderExisting = value;
                }
            }

            /// <summary>
            /// Appears only when the message context goes to a file and the task is not in batch
            /// mode.
            /// </summary>
            [LocalizablePropertyName(typeof(Res.MessageQueue), "OverwriteMessageContextExisting")]
            [Browsable(true)]
            [ActionType("_IsMessageContextTargetVariable==false,_IsMessageContextTargetNone==false,_IsBatchMode==false",
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "OverwriteMessageContextDescription")]
            public bool OverwriteMessageContextExisting
            {
                get
                {
                    return this.overwriteMessageContextExisting;
                }
                set
                {
                    this.overwriteMessageContextExisting = value;
                }
            }

            /// <summary>
            /// Shown for Receive when the message destination is anything other than Variable and
            /// the task is not in batch mode.
            /// </summary>
            [ActionType("_IsMessageTargetVariable==false,_IsBatchMode==false", MessageQueueTaskPlus.ActionTypes.Receive)]
            [TypeConverter(typeof(ConnectionEditor))]
            [Connection("FileConnectionType")]
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "TargetMessageFile")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TargetMessageFileDescription")]
            public string TargetMessageFile
            {
                get
                {
                    return this.targetMessageFile;
                }
                set
                {
                    this.targetMessageFile = value;
                }
            }

            /// <summary>
            /// Send-side key variable; it shares VariableType with the message variable, which is
            /// why a content type change clears it too.
            /// </summary>
            [ActionType("_IsKeySourceVariable==true,_IsKeySourceNone==false", MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceKeyVariableDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceKeyVariable")]
            [Variable("VariableType", false)]
            public string SourceKeyVariable
            {
                get
                {
                    return this.sourceKeyVariable;
                }
                set
                {
                    this.sourceKeyVariable = value;
                }
            }

            /// <summary>
            /// Shown for Send when the key source is neither Variable nor None.
            /// </summary>
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceKeyFileDescription")]
            [LocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory")]
            [Connection("FileConnectionType")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [ActionType("_IsKeySourceVariable==false,_IsKeySourceNone==false", MessageQueueTaskPlus.ActionTypes.Send)]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceKeyFile")]
            [Browsable(true)]
            public string SourceKeyFile
            {
                get
                {
                    return this.sourceKeyFile;
                }
                set
                {
                    this.sourceKeyFile = value;
                }
            }

            /// <summary>
            /// Receive-side key variable, shown when the key destination is Variable and the task
            /// is not in batch mode.
            /// </summary>
            [ActionType("_IsKeyTargetVariable==true,_IsKeyTargetNone==false,_IsBatchMode==false",
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [TypeConverter(typeof(VariableEditor))]
            [Browsable(true)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TargetKeyVariableDescription")]
            [Variable("VariableType", false)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "TargetKeyVariable")]
            public string TargetKeyVariable
            {
                get
                {
                    return this.targetKeyVariable;
                }
                set
                {
                    this.targetKeyVariable = value;
                }
            }

            /// <summary>
            /// Receive-side key file, shown when the key destination is neither Variable nor None
            /// and the task is not in batch mode.
            /// </summary>
            [Browsable(true)]
            [Connection("FileConnectionType")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [ActionType("_IsKeyTargetVariable==false,_IsKeyTargetNone==false,_IsBatchMode==false",
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "TargetKeyFile")]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TargetKeyFileDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string TargetKeyFile
            {
                get
                {
                    return this.targetKeyFile;
                }
                set
                {
                    this.targetKeyFile = value;
                }
            }

            /// <summary>
            /// Header variables take their allowed types from HeaderVariableType, String or Object,
            /// so a content type change leaves them alone.
            /// </summary>
            [TypeConverter(typeof(VariableEditor))]
            [Variable("HeaderVariableType", false)]
            [Browsable(true)]
            [ActionType("_IsHeaderSourceVariable==true,_IsHeaderSourceNone==false", MessageQueueTaskPlus.ActionTypes.Send)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceHeaderVariableDescription")]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceHeaderVariable")]
            public string SourceHeaderVariable
            {
                get
                {
                    return this.sourceHeaderVariable;
                }
                set
                {
                    this.sourceHeaderVariable = value;
                }
            }

            /// <summary>
            /// Shown for Send when the header source is neither Variable nor None.
            /// </summary>
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceHeaderFile")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [ActionType("_IsHeaderSourceVariable==false,_IsHeaderSourceNone==false",
                MessageQueueTaskPlus.ActionTypes.Send)]
            [Connection("FileConnectionType")]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceHeaderFileDescription")]
            [Browsable(true)]
            public string SourceHeaderFile
            {
                get
                {
                    return this.sourceHeaderFile;
                }
                set
                {
                    this.sourceHeaderFile = value;
                }
            }

            /// <summary>
            /// Receive-side header variable, shown when the header destination is Variable and the
            /// task is not in batch mode.
            /// </summary>
            [ActionType("_IsHeaderTargetVariable==true,_IsHeaderTargetNone==false,_IsBatchMode==false",
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "TargetHeaderVariable")]
            [Browsable(true)]
            [Variable("HeaderVariableType", false)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TargetHeaderVariableDescription")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            public string TargetHeaderVariable
            {
                get
                {
                    return this.targetHeaderVariable;
                }
                set
                {
                    this.targetHeaderVariable = value;
                }
            }

            /// <summary>
            /// Receive-side header file, shown when the header destination is neither Variable nor
            /// None and the task is not in batch mode.
            /// </summary>
            [TypeConverter(typeof(ConnectionEditor))]
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "TargetHeaderFile")]
            [ActionType("_IsHeaderTargetVariable==false,_IsHeaderTargetNone==false,_IsBatchMode==false",
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [Connection("FileConnectionType")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TargetHeaderFileDescription")]
            public string TargetHeaderFile
            {
                get
                {
                    return this.targetHeaderFile;
                }
                set
                {
                    this.targetHeaderFile = value;
                }
            }

            /// <summary>
            /// Message-context variables take their allowed types from MessageContextVariableType,
            /// which also does not depend on content type.
            /// </summary>
            [ActionType("_IsMessageContextSourceVariable==true,_IsMessageContextSourceNone==false",
                MessageQueueTaskPlus.ActionTypes.Send)]
            [TypeConverter(typeof(VariableEditor))]
            [Variable("MessageContextVariableType", false)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceMessageContextVariableDescription")]
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceMessageContextVariable")]
            public string SourceMessageContextVariable
            {
                get
                {
                    return this.sourceMessageContextVariable;
                }
                set
                {
                    this.sourceMessageContextVariable = value;
                }
            }

            /// <summary>
            /// Shown for Send when the message-context source is neither Variable nor None.
            /// </summary>
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "SourceMessageContextFileDescription")]
            [LocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "SourceCategory", (ushort) 4, (ushort) 4)]
            [ActionType("_IsMessageContextSourceVariable==false,_IsMessageContextSourceNone==false",
                MessageQueueTaskPlus.ActionTypes.Send)]
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "SourceMessageContextFile")]
            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string SourceMessageContextFile
            {
                get
                {
                    return this.sourceMessageContextFile;
                }
                set
                {
                    this.sourceMessageContextFile = value;
                }
            }

            /// <summary>
            /// Receive-side message-context variable, shown when that destination is Variable and
            /// the task is not in batch mode.
            /// </summary>
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "TargetMessageContextVariable")]
            [TypeConverter(typeof(VariableEditor))]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [ActionType("_IsMessageContextTargetVariable==true,_IsMessageContextTargetNone==false,_IsBatchMode==false",
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TargetMessageContextVariableDescription")]
            [Variable("MessageContextVariableType", false)]
            public string TargetMessageContextVariable
            {
                get
                {
                    return this.targetMessageContextVariable;
                }
                set
                {
                    this.targetMessageContextVariable = value;
                }
            }

            /// <summary>
            /// Receive-side message-context file, shown when that destination is neither Variable
            /// nor None and the task is not in batch mode.
            /// </summary>
            [TypeConverter(typeof(ConnectionEditor))]
            [ActionType("_IsMessageContextTargetVariable==false,_IsMessageContextTargetNone==false,_IsBatchMode==false",
                MessageQueueTaskPlus.ActionTypes.Receive)]
            [Connection("FileConnectionType")]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TargetMessageContextFileDescription")]
            [Browsable(true)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "TargetMessageContextFile")]
            public string TargetMessageContextFile
            {
                get
                {
                    return this.targetMessageContextFile;
                }
                set
                {
                    this.targetMessageContextFile = value;
                }
            }

            /// <summary>
            /// Pairs with TargetMessageFile; both share the same visibility condition.
            /// </summary>
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "OverwriteMessageDescription")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [ActionType("_IsMessageTargetVariable==false,_IsBatchMode==false", MessageQueueTaskPlus.ActionTypes.Receive)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "OverwriteMessageExisting")]
            [Browsable(true)]
            public bool OverwriteMessageExisting
            {
                get
                {
                    return this.overwriteMessageExisting;
                }
                set
                {
                    this.overwriteMessageExisting = value;
                }
            }

            /// <summary>
            /// Shown for every Receive configuration, in batch mode or not.
            /// </summary>
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "MessageIsReceivedVariableDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Browsable(true)]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "MessageIsReceivedVariable")]
            [Variable]
            [ActionType(MessageQueueTaskPlus.ActionTypes.Receive)]
            public string MessageIsReceivedVariable
            {
                get
                {
                    return this.messageIsReceivedVariable;
                }
                set
                {
                    this.messageIsReceivedVariable = value;
                }
            }

            /// <summary>
            /// Receive-only. Values above 1 switch on batch mode, which hides the per-message
            /// destination properties and shows BatchMessagesVariable; RefreshProperties.All makes
            /// that switch visible immediately.
            /// </summary>
            [Browsable(true)]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "BatchSizeCountDescription")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "MessageQueueCategory", (ushort) 2, (ushort) 4)]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "BatchSize")]
            [ActionType(MessageQueueTaskPlus.ActionTypes.Receive)]
            public int BatchSize
            {
                get
                {
                    return this.batchSize;
                }
                set
                {
                    // Clamps to the range 1 to 32767 (short.MaxValue): 0 and -3 become 1, 40000
                    // becomes 32767, and 250 is kept.
                    if (value > (int)short.MaxValue)
                        this.batchSize = (int)short.MaxValue;
                    else if (value < 1)
                    {
                        this.batchSize = 1;
                    }
                    else
                    {
                        this.batchSize = value;
                    }
                }
            }

            /// <summary>
            /// Visible only in batch mode; its picker is restricted through BulkVariableType, which
            /// always returns Object.
            /// </summary>
            [ActionType("_IsBatchMode==true", MessageQueueTaskPlus.ActionTypes.Receive)]
            [Browsable(true)]
            [LocalizablePropertyName(typeof(Res.MessageQueue), "BatchMessagesVariable")]
            [LocalizablePropertyDescription(typeof(Res.MessageQueue), "BatchMessagesVariableDescription")]
            [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "DestinationCategory", (ushort) 4, (ushort) 4)]
            [Variable("BulkVariableType", false)]
            [TypeConverter(typeof(VariableEditor))]
            public string BatchMessagesVariable
            {
                get
                {
                    return this.batchMessagesVariable;
                }
                set
                {
                    this.batchMessagesVariable = value;
                }
            }

            /// <summary>
            /// Not shown in the grid; every file property reads it by name through its Connection
            /// attribute to decide which two connection type strings the editor offers.
            /// </summary>
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get
                {
                    return new string[2]
                    {
                        "CowCow",
                        "FILE"
                    };
                }
            }

            /// <summary>
            /// Hidden list of broker connection types, read through the Connection attribute on
            /// MessageQueueConnection.
            /// </summary>
            [Browsable(false)]
            public string[] MessageQueueConnectionType
            {
                get
                {
                    return MessageQueueTaskPlus.GetBrokerTypeEnumsAsStringArray();
                }
            }

            /// <summary>
            /// Hidden; the Variable attributes on the message and key variables name it. Text
            /// content gives String, any other content type gives Object.
            /// </summary>
            [Browsable(false)]
            public string VariableType
            {
                get
                {
                    if (!this._IsMessageContentTypeText())
                        return "Object";
                    return "String";
                }
            }

            /// <summary>
            /// Header variables may be String or Object whatever the content type.
            /// </summary>
            [Browsable(false)]
            public string[] HeaderVariableType
            {
                get
                {
                    return new string[2]
                    {
                        "String",
                        "Object"
                    };
                }
            }

            /// <summary>
            /// Message-context variables may likewise be String or Object.
            /// </summary>
            [Browsable(false)]
            public string[] MessageContextVariableType
            {
                get
                {
                    return new string[2]
                    {
                        "String",
                        "Object"
                    };
                }
            }

            /// <summary>
            /// The batch variable type is fixed to Object.
            /// </summary>
            [Browsable(false)]
            public string BulkVariableType
            {
                get
                {
                    return "Object";
                }
            }

            /// <summary>
            /// Hidden read-only access to the task host for code that holds only the node.
            /// </summary>
            [Browsable(false)]
            public TaskHost Host
            {
                get
                {
                    return this.host;
                }
            }

            /// <summary>
            /// EvaluateConditions finds the _Is* predicates by name from ActionType condition
            /// strings through reflection. Renaming one, changing its return type or adding
            /// parameters therefore breaks those conditions at run time, not at compile time. The
            /// three availability checks return false when there is no connection property set.
            /// </summary>
            private bool _IsKeyAvailable()
            {
                return this.connectionProperties != null && (this.connectionProperties as IConnectionUIPropertiesSet).IsKeyAvailable();
            }

            private bool _IsHeaderAvailable()
            {
                return this.connectionProperties != null && (this.connectionProperties as IConnectionUIPropertiesSet).IsHeaderAvailable();
            }

            private bool _IsMessageContextAvailable()
            {
                return this.connectionProperties != null && (this.connectionProperties as IConnectionUIPropertiesSet).IsMessageContextAvailable();
            }

            private bool _IsMessageContentTypeText()
            {
                return this.messageContentType == MessageQueueTaskPlus.MessageContentTypes.Text;
            }

            private bool _IsMessageSourceVariable()
            {
                return this.sourceMessageType == MessageQueueTaskPlus.SourceMessageTypes.Variable;
            }

            private bool _IsMessageTargetVariable()
            {
                return this.destinationMessageType == MessageQueueTaskPlus.DestinationMessageTypes.Variable;
            }

            private bool _IsKeySourceVariable()
            {
                return this.sourceKeyType == MessageQueueTaskPlus.SourceKeyTypes.Variable;
            }

            private bool _IsKeyTargetVariable()
            {
                return this.destinationKeyType == MessageQueueTaskPlus.DestinationKeyTypes.Variable;
            }

            private bool _IsKeyTargetNone()
            {
                return this.destinationKeyType == MessageQueueTaskPlus.DestinationKeyTypes.None;
            }

            private bool _IsKeySourceNone()
            {
                return this.sourceKeyType == MessageQueueTaskPlus.SourceKeyTypes.None;
            }

            private bool _IsHeaderSourceVariable()
            {
                return this.sourceHeaderType == MessageQueueTaskPlus.SourceHeaderTypes.Variable;
            }

            private bool _IsHeaderSourceNone()
            {
                return this.sourceHeaderType == MessageQueueTaskPlus.SourceHeaderTypes.None;
            }

            private bool _IsHeaderTargetVariable()
            {
                return this.destinationHeaderType == MessageQueueTaskPlus.DestinationHeaderTypes.Variable;
            }

            private bool _IsHeaderTargetNone()
            {
                return this.destinationHeaderType == MessageQueueTaskPlus.DestinationHeaderTypes.None;
            }

            private bool _IsMessageContextSourceVariable()
            {
                return this.sourceMessageContextType == MessageQueueTaskPlus.SourceMessageContextTypes.Variable;
            }

            private bool _IsMessageContextSourceNone()
            {
                return this.sourceMessageContextType == MessageQueueTaskPlus.SourceMessageContextTypes.None;
            }

            private bool _IsMessageContextTargetVariable()
            {
                return this.destinationMessageContextType == MessageQueueTaskPlus.DestinationMessageContextTypes.Variable;
            }

            private bool _IsMessageContextTargetNone()
            {
                return this.destinationMessageContextType == MessageQueueTaskPlus.DestinationMessageContextTypes.None;
            }

            /// <summary>
            /// Batch mode means more than one message: BatchSize 1 gives false, and 2 gives true.
            /// </summary>
            private bool _IsBatchMode()
            {
                return this.batchSize > 1;
            }

            /// <summary>
            /// Keeps a property when it has no ActionType attribute, or when its first ActionType
            /// attribute lists the action and its condition string evaluates true. Reflection
            /// supplies the candidate names and attributes, while the descriptors come from b, so a
            /// property missing from b is dropped. The result follows reflection order, and
            /// GetProperties sorts it afterwards.
            /// </summary>
            private PropertyDescriptorCollection FilterByAction(MessageQueueTaskPlus.ActionTypes? a,
                PropertyDescriptorCollection b)
            {
                ArrayList arrayList = new ArrayList();
                // Public instance properties include hidden ones such as VariableType; they pass
                // because they carry no ActionType attribute, and the grid's own Browsable
                // filtering keeps them out of view.
                foreach (PropertyInfo propertyInfo in this.GetType().GetProperties())
                {
                    object[] customAttributes = propertyInfo.GetCustomAttributes(typeof(ActionType), true);
                    // Only customAttributes[0] is read. For example, with action Send, a property
                    // tagged for Send and Receive with _IsMessageContentTypeText==true is kept
                    // only while the content type is Text.
                    if (customAttributes.Length == 0 ||
                        a.HasValue && ((ActionType)customAttributes[0])
                        .ContainsActionType(a.Value) &&
                        this.EvaluateConditions(((ActionType)customAttributes[0]).AdditionalConditionMethodName))
                    {
                        // Case-sensitive lookup by the reflected property name.
                        PropertyDescriptor propertyDescriptor = b.Find(propertyInfo.Name, false);
                        if (propertyDescriptor != null)
                            arrayList.Add(propertyDescriptor);
                    }
                }

                return new PropertyDescriptorCollection((PropertyDescriptor[])arrayList.ToArray(typeof(PropertyDescriptor)));
            }

            /// <summary>
            /// Evaluates a comma-separated list of predicate names, each optionally followed by
            /// ==true or ==false, and every item must match. For
            /// _IsKeyAvailable,_IsBatchMode==false with key support and BatchSize 3, the first item
            /// is true as expected, but the second gives true where false is expected. The result
            /// is therefore false.
            /// </summary>
            private bool EvaluateConditions(string conditions)
            {
                bool allMatch = true;
                // An empty condition string imposes nothing and passes.
                if (conditions == string.Empty)
                    return true;
                // Empty pieces are discarded, so a trailing comma adds no condition.
                foreach (string condition in conditions.Split(new string[1] { "," },
                    StringSplitOptions.RemoveEmptyEntries))
                {
                    // A bare predicate name is expected to return true.
                    bool expected = true;
                    string[] parts = condition.Trim().Split(new string[1] { "==" },
                        StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 1)
                        expected = bool.Parse(parts[1].Trim());
                    // Only the whole condition was trimmed, so a space just before == stays in the
                    // name and the lookup finds no method.
                    string name = parts[0];
                    // Invokes the private parameterless instance predicate by name; an unknown
                    // name throws MissingMethodException, and a non-bool return fails the cast.
                    bool actual = (bool)this.GetType().InvokeMember(name,
                        BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, (Binder)null, this,
                        (object[])null);
                    // There is no short-circuit: every listed predicate runs even after a
                    // mismatch.
                    allMatch &= actual == expected;
                }

                return allMatch;
            }
            /// <summary>
            /// Resolves the named package connection, replaces connectionProperties with the set it
            /// exposes, then rebinds the grid. AcquireConnection is called with a null transaction.
            /// If the acquired object is not an IConnection, the set becomes null, which hides
            /// connection-specific properties and makes the availability predicates false.
            /// </summary>
            private void RefreshConnection(string connectionName)
            {
                // An empty name skips the lookup; the constructor relies on this before any
                // connection has been loaded.
                if (connectionName != string.Empty)
                {
                    Microsoft.SqlServer.Dts.Runtime.Connections connections = this.connectionService.GetConnections();
                    // Only a name present in the package's connections is acquired.
                    if (connections != null && connections.Count > 0 && connections.Contains(connectionName))
                    {
                        object connection = connections[connectionName].AcquireConnection((object)null);
                        // The as cast yields null when GetProperties returns some other type, so
                        // that case also leaves no property set.
                        if (connection is IConnection)
                            this.connectionProperties = ((IConnection)connection).GetProperties() as ConnectionUIPropertiesSet;
                        else
                            connectionProperties = null;
                        // Keeps the new set's action in step with the node's, as the Action setter
                        // does for later changes.
                        this.connectionProperties?.SetAction(this.action);
                    }
                }

                // Rebinding happens even when no connection was resolved, so the grid always reads
                // the list again from this node and returns to categorized sorting.
                this.propertyGrid.LocalizableSelectedObject = this;
                this.propertyGrid.PropertySort = PropertySort.Categorized;
            }
        }

        /// <summary>
        /// Only builds the grid; the node is created later, in OnInitialize.
        /// </summary>
        internal MessageQueuePlusView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Forwards to Dispose so the control is released even if no one disposed it explicitly.
        /// </summary>
        ~MessageQueuePlusView()
        {
            this.Dispose();
        }

        /// <summary>
        /// Disposes the control through Component.Dispose, then the node, which is still null if
        /// OnInitialize never ran.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            node?.Dispose();
        }

        /// <summary>
        /// Copies the node's edits into the task and host; OnInitialize must have created the node
        /// first. The argument is not read.
        /// </summary>
        public void OnCommit(object a)
        {
            this.node.StoreProps();
        }

        /// <summary>
        /// c must be a TaskHost whose InnerObject is a MessageQueueTaskPlus, and d is handed to the
        /// node as its connection service. A null c throws ArgumentNullException, a wrong inner
        /// object throws ArgumentException, and a c that is not a TaskHost fails the cast. a and b
        /// are not read.
        /// </summary>
        public void OnInitialize(Microsoft.DataTransformationServices.Controls.IDTSTaskUIHost a, TreeNode b, object c, object d)
        {
            if (c == null)
                throw new ArgumentNullException("Item", Res.Common.CantInitializeToNull);
            TaskHost taskHost = (TaskHost)c;
            if (!(taskHost.InnerObject is MessageQueueTaskPlus))
                throw new ArgumentException(Res.MessageQueue.MustInitializeToTask, "Item");
            // Sorting is turned off while the node is built; the node's constructor turns
            // categorized sorting back on through RefreshConnection.
            this.propertyGrid.PropertySort = PropertySort.NoSort;
            this.node = new MessageQueuePlusView.MessageQueuePlusNode(taskHost, d, this.propertyGrid);
            // Runs after construction so the grid binding, services and encodings table exist
            // before values are copied in.
            this.node.LoadProps();
        }

        /// <summary>
        /// The selection hooks do nothing and leave their ref arguments as the caller passed them.
        /// </summary>
        public void OnLoseSelection(ref bool a, ref string b)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// No validation is done here; the BatchSize and ReceiveTimeout setters already clamp
        /// out-of-range numbers, and the ref arguments are left as passed in.
        /// </summary>
        public void OnValidate(ref bool a, ref string b)
        {
        }

        /// <summary>
        /// Disposes the components container only on explicit disposal, then lets the base class
        /// release the control.
        /// </summary>
        protected override void Dispose(bool a)
        {
            if (a && this.components != null)
                this.components.Dispose();
            base.Dispose(a);
        }
        /// <summary>
        /// Created in InitializeComponent and shared with the node, which binds itself to it.
        /// </summary>
        private BasePropertyGrid propertyGrid;
        /// <summary>
        /// Null until OnInitialize runs.
        /// </summary>
        private MessageQueuePlusNode node;
        private IContainer components;

        /// <summary>
        /// Lays out a single grid anchored to all four edges, so it resizes with the control. The
        /// toolbar, copy/paste and expand options are hidden, and grid and control both start at
        /// 357 by 376.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGrid = new BasePropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid.CommandsVisibleIfAvailable = false;
            this.propertyGrid.LocalizableSelectedObject = null;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "_basePropertyGrid";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid.ShowCopyPasteOptions = false;
            this.propertyGrid.ShowExpandOptions = false;
            this.propertyGrid.Size = new System.Drawing.Size(357, 376);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.UseCompatibleTextRendering = true;
            // 
            // MessageQueuePlusView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGrid);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MessageQueuePlusView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }
    }
}
