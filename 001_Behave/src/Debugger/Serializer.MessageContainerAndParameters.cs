/*
 * Converts the debugger's message and parameter types to and from the protobuf wire format through
 * protobuf-net's ProtoReader and ProtoWriter, as part of a partial Serializer that derives from
 * TypeModel. Each Write first rejects subtypes, then emits its fields by number, mostly leaving
 * out null or default values. Each Read loops over field headers, creates and registers its object
 * only when first needed, and merges into a passed instance rather than replacing it.
 * MessageContainer's Read hands each payload field to the matching Read overload inside a
 * sub-item, so nested messages are read recursively. Parameter and ParameterValue hold their
 * Component and Parameter as reference-tracked objects, so objects that were shared when written
 * come back shared when read.
 */
using System;
using Behave.Assets;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Behave.Debugger
{
	internal sealed partial class Serializer : TypeModel
	{
		/// <summary>
		/// Reads one MessageContainer from the current sub-message, reusing instance when it is not null.
		/// Field 1 carries the MessageType. Fields 2 to 22 each carry one payload message. Any
		/// other field number is kept as extension data, so fields this reader does not know still
		/// survive a read followed by a write.
		/// </summary>
		private static Behave.Assets.MessageContainer Read(Behave.Assets.MessageContainer instance, ProtoReader reader)
		{
			// The local type starts at MessageType.BroadcastAvailable, which is value 0. instance.Type is
			// only assigned when field 1 is present, so a message without field 1 leaves Type as
			// the container's own default.
			MessageType messageType = MessageType.BroadcastAvailable;
			int num;
			// ReadFieldHeader yields the next field number, or 0 at the end of the current
			// sub-message, which ends the loop; fields may arrive in any order and may repeat, and
			// each branch below decides whether a repeat merges or overwrites.
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				// Each nested test peels off one field number from 1 to 22, and the innermost else
				// catches every other number; for example 15 passes fourteen tests, fails the
				// fifteenth and lands in the RemoveAgent branch.
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (num != 5)
								{
									if (num != 6)
									{
										if (num != 7)
										{
											if (num != 8)
											{
												if (num != 9)
												{
													if (num != 10)
													{
														if (num != 11)
														{
															if (num != 12)
															{
																if (num != 13)
																{
																	if (num != 14)
																	{
																		if (num != 15)
																		{
																			if (num != 16)
																			{
																				if (num != 17)
																				{
																					if (num != 18)
																					{
																						if (num != 19)
																						{
																							if (num != 20)
																							{
																								if (num != 21)
																								{
																									if (num != 22)
																									{
																										// An unknown field still needs an object to hold its
																										// bytes, so the container is created here if none
																										// was passed in.
																										if (instance == null)
																										{
																											Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																											// NoteObject registers the new object with the
																											// reader before any nested data is read, so that
																											// reference tracking can resolve later references to
																											// this same object; every creation site in this code
																											// repeats this pair of steps.
																											ProtoReader.NoteObject(created, reader);
																											instance = created;
																										}
																										reader.AppendExtensionData(instance);
																									}
																									else
																									{
																										if (instance == null)
																										{
																											Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																											ProtoReader.NoteObject(created, reader);
																											instance = created;
																										}
																										// Field 22 carries a Ping. The current Ping, which
																										// may be null, is passed on, so a second field 22 in
																										// the same container merges into the same object
																										// instead of replacing it.
																										Behave.Assets.MessageContainer target = instance;
																										Behave.Assets.Ping ping = instance.Ping;
																										// StartSubItem reads the length prefix and limits
																										// the reader to this sub-message; EndSubItem must
																										// follow the nested Read with the same token to
																										// return the reader to the enclosing container
																										// before the next field header is read.
																										SubItemToken token = ProtoReader.StartSubItem(reader);
																										Behave.Assets.Ping result = Read(ping, reader);
																										ProtoReader.EndSubItem(token, reader);
																										// Ping's Read ends by creating an object when none
																										// exists, so for this field result is not null and
																										// the assignment always runs.
																										if (result != null)
																										{
																											target.Ping = result;
																										}
																									}
																								}
																								else
																								{
																									if (instance == null)
																									{
																										Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																										ProtoReader.NoteObject(created, reader);
																										instance = created;
																									}
																									// Field 21 carries RemoveCollection, read with the
																									// same reuse-and-merge steps as Ping above.
																									Behave.Assets.MessageContainer target = instance;
																									Behave.Assets.RemoveCollection removeCollection = instance.RemoveCollection;
																									SubItemToken token = ProtoReader.StartSubItem(reader);
																									Behave.Assets.RemoveCollection result = Read(removeCollection, reader);
																									ProtoReader.EndSubItem(token, reader);
																									if (result != null)
																									{
																										target.RemoveCollection = result;
																									}
																								}
																							}
																							else
																							{
																								if (instance == null)
																								{
																									Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																									ProtoReader.NoteObject(created, reader);
																									instance = created;
																								}
																								// Field 20 carries UpdateCollection. Payload field
																								// numbers do not follow MessageType order:
																								// UpdateCollection is enum value 7 but its payload
																								// sits in field 20.
																								Behave.Assets.MessageContainer target = instance;
																								Behave.Assets.UpdateCollection updateCollection = instance.UpdateCollection;
																								SubItemToken token = ProtoReader.StartSubItem(reader);
																								Behave.Assets.UpdateCollection result = Read(updateCollection, reader);
																								ProtoReader.EndSubItem(token, reader);
																								if (result != null)
																								{
																									target.UpdateCollection = result;
																								}
																							}
																						}
																						else
																						{
																							if (instance == null)
																							{
																								Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																								ProtoReader.NoteObject(created, reader);
																								instance = created;
																							}
																							// Field 19 carries AddCollection, whose MessageType
																							// value is 5; Type and the payload fields are read
																							// independently, and nothing in this method ties one
																							// to the other.
																							Behave.Assets.MessageContainer target = instance;
																							Behave.Assets.AddCollection addCollection = instance.AddCollection;
																							SubItemToken token = ProtoReader.StartSubItem(reader);
																							Behave.Assets.AddCollection result = Read(addCollection, reader);
																							ProtoReader.EndSubItem(token, reader);
																							if (result != null)
																							{
																								target.AddCollection = result;
																							}
																						}
																					}
																					else
																					{
																						if (instance == null)
																						{
																							Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																							ProtoReader.NoteObject(created, reader);
																							instance = created;
																						}
																						// Fields 16 to 18 carry the break point messages: 18
																						// UpdateBreakPoint, 17 RemoveBreakPoint and 16
																						// AddBreakPoint.
																						Behave.Assets.MessageContainer target = instance;
																						Behave.Assets.UpdateBreakPoint updateBreakPoint = instance.UpdateBreakPoint;
																						SubItemToken token = ProtoReader.StartSubItem(reader);
																						Behave.Assets.UpdateBreakPoint result = Read(updateBreakPoint, reader);
																						ProtoReader.EndSubItem(token, reader);
																						if (result != null)
																						{
																							target.UpdateBreakPoint = result;
																						}
																					}
																				}
																				else
																				{
																					if (instance == null)
																					{
																						Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																						ProtoReader.NoteObject(created, reader);
																						instance = created;
																					}
																					Behave.Assets.MessageContainer target = instance;
																					Behave.Assets.RemoveBreakPoint removeBreakPoint = instance.RemoveBreakPoint;
																					SubItemToken token = ProtoReader.StartSubItem(reader);
																					Behave.Assets.RemoveBreakPoint result = Read(removeBreakPoint, reader);
																					ProtoReader.EndSubItem(token, reader);
																					if (result != null)
																					{
																						target.RemoveBreakPoint = result;
																					}
																				}
																			}
																			else
																			{
																				if (instance == null)
																				{
																					Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																					ProtoReader.NoteObject(created, reader);
																					instance = created;
																				}
																				Behave.Assets.MessageContainer target = instance;
																				Behave.Assets.AddBreakPoint addBreakPoint = instance.AddBreakPoint;
																				SubItemToken token = ProtoReader.StartSubItem(reader);
																				Behave.Assets.AddBreakPoint result = Read(addBreakPoint, reader);
																				ProtoReader.EndSubItem(token, reader);
																				if (result != null)
																				{
																					target.AddBreakPoint = result;
																				}
																			}
																		}
																		else
																		{
																			if (instance == null)
																			{
																				Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																				ProtoReader.NoteObject(created, reader);
																				instance = created;
																			}
																			// Field 15 carries RemoveAgent, whose Read is shown
																			// at the end; an existing RemoveAgent keeps its ID
																			// unless the sub-message carries field 1.
																			Behave.Assets.MessageContainer target = instance;
																			Behave.Assets.RemoveAgent removeAgent = instance.RemoveAgent;
																			SubItemToken token = ProtoReader.StartSubItem(reader);
																			Behave.Assets.RemoveAgent result = Read(removeAgent, reader);
																			ProtoReader.EndSubItem(token, reader);
																			if (result != null)
																			{
																				target.RemoveAgent = result;
																			}
																		}
																	}
																	else
																	{
																		if (instance == null)
																		{
																			Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																			ProtoReader.NoteObject(created, reader);
																			instance = created;
																		}
																		// Field 14 carries RemoveTree; fields 13
																		// UpdateOverride, 12 RemoveOverride and 11
																		// AddOverride follow in the same pattern.
																		Behave.Assets.MessageContainer target = instance;
																		Behave.Assets.RemoveTree removeTree = instance.RemoveTree;
																		SubItemToken token = ProtoReader.StartSubItem(reader);
																		Behave.Assets.RemoveTree result = Read(removeTree, reader);
																		ProtoReader.EndSubItem(token, reader);
																		if (result != null)
																		{
																			target.RemoveTree = result;
																		}
																	}
																}
																else
																{
																	if (instance == null)
																	{
																		Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																		ProtoReader.NoteObject(created, reader);
																		instance = created;
																	}
																	Behave.Assets.MessageContainer target = instance;
																	Behave.Assets.UpdateOverride updateOverride = instance.UpdateOverride;
																	SubItemToken token = ProtoReader.StartSubItem(reader);
																	Behave.Assets.UpdateOverride result = Read(updateOverride, reader);
																	ProtoReader.EndSubItem(token, reader);
																	if (result != null)
																	{
																		target.UpdateOverride = result;
																	}
																}
															}
															else
															{
																if (instance == null)
																{
																	Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																	ProtoReader.NoteObject(created, reader);
																	instance = created;
																}
																Behave.Assets.MessageContainer target = instance;
																Behave.Assets.RemoveOverride removeOverride = instance.RemoveOverride;
																SubItemToken token = ProtoReader.StartSubItem(reader);
																Behave.Assets.RemoveOverride result = Read(removeOverride, reader);
																ProtoReader.EndSubItem(token, reader);
																if (result != null)
																{
																	target.RemoveOverride = result;
																}
															}
														}
														else
														{
															if (instance == null)
															{
																Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																ProtoReader.NoteObject(created, reader);
																instance = created;
															}
															Behave.Assets.MessageContainer target = instance;
															Behave.Assets.AddOverride addOverride = instance.AddOverride;
															SubItemToken token = ProtoReader.StartSubItem(reader);
															Behave.Assets.AddOverride result = Read(addOverride, reader);
															ProtoReader.EndSubItem(token, reader);
															if (result != null)
															{
																target.AddOverride = result;
															}
														}
													}
													else
													{
														if (instance == null)
														{
															Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
															ProtoReader.NoteObject(created, reader);
															instance = created;
														}
														// Field 10 carries ResetTree and field 9 carries
														// TickTree.
														Behave.Assets.MessageContainer target = instance;
														Behave.Assets.ResetTree resetTree = instance.ResetTree;
														SubItemToken token = ProtoReader.StartSubItem(reader);
														Behave.Assets.ResetTree result = Read(resetTree, reader);
														ProtoReader.EndSubItem(token, reader);
														if (result != null)
														{
															target.ResetTree = result;
														}
													}
												}
												else
												{
													if (instance == null)
													{
														Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
														ProtoReader.NoteObject(created, reader);
														instance = created;
													}
													Behave.Assets.MessageContainer target = instance;
													Behave.Assets.TickTree tickTree = instance.TickTree;
													SubItemToken token = ProtoReader.StartSubItem(reader);
													Behave.Assets.TickTree result = Read(tickTree, reader);
													ProtoReader.EndSubItem(token, reader);
													if (result != null)
													{
														target.TickTree = result;
													}
												}
											}
											else
											{
												if (instance == null)
												{
													Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
													ProtoReader.NoteObject(created, reader);
													instance = created;
												}
												// Field 8 carries SetTreePlugged, then 7 UpdateTree,
												// 6 AddAgentTrees, 5 AddTree and 4 AddAgent.
												Behave.Assets.MessageContainer target = instance;
												Behave.Assets.SetTreePlugged setTreePlugged = instance.SetTreePlugged;
												SubItemToken token = ProtoReader.StartSubItem(reader);
												Behave.Assets.SetTreePlugged result = Read(setTreePlugged, reader);
												ProtoReader.EndSubItem(token, reader);
												if (result != null)
												{
													target.SetTreePlugged = result;
												}
											}
										}
										else
										{
											if (instance == null)
											{
												Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
												ProtoReader.NoteObject(created, reader);
												instance = created;
											}
											Behave.Assets.MessageContainer target = instance;
											Behave.Assets.UpdateTree updateTree = instance.UpdateTree;
											SubItemToken token = ProtoReader.StartSubItem(reader);
											Behave.Assets.UpdateTree result = Read(updateTree, reader);
											ProtoReader.EndSubItem(token, reader);
											if (result != null)
											{
												target.UpdateTree = result;
											}
										}
									}
									else
									{
										if (instance == null)
										{
											Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
											ProtoReader.NoteObject(created, reader);
											instance = created;
										}
										Behave.Assets.MessageContainer target = instance;
										Behave.Assets.AddAgentTrees addAgentTrees = instance.AddAgentTrees;
										SubItemToken token = ProtoReader.StartSubItem(reader);
										Behave.Assets.AddAgentTrees result = Read(addAgentTrees, reader);
										ProtoReader.EndSubItem(token, reader);
										if (result != null)
										{
											target.AddAgentTrees = result;
										}
									}
								}
								else
								{
									if (instance == null)
									{
										Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
										ProtoReader.NoteObject(created, reader);
										instance = created;
									}
									Behave.Assets.MessageContainer target = instance;
									Behave.Assets.AddTree addTree = instance.AddTree;
									SubItemToken token = ProtoReader.StartSubItem(reader);
									Behave.Assets.AddTree result = Read(addTree, reader);
									ProtoReader.EndSubItem(token, reader);
									if (result != null)
									{
										target.AddTree = result;
									}
								}
							}
							else
							{
								if (instance == null)
								{
									Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
									ProtoReader.NoteObject(created, reader);
									instance = created;
								}
								Behave.Assets.MessageContainer target = instance;
								Behave.Assets.AddAgent addAgent = instance.AddAgent;
								SubItemToken token = ProtoReader.StartSubItem(reader);
								Behave.Assets.AddAgent result = Read(addAgent, reader);
								ProtoReader.EndSubItem(token, reader);
								if (result != null)
								{
									target.AddAgent = result;
								}
							}
						}
						else
						{
							if (instance == null)
							{
								Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
								ProtoReader.NoteObject(created, reader);
								instance = created;
							}
							// Field 3 carries InitialStateEnd and field 2 carries
							// BroadcastAvailable, which closes the payload range.
							Behave.Assets.MessageContainer target = instance;
							Behave.Assets.InitialStateEnd initialStateEnd = instance.InitialStateEnd;
							SubItemToken token = ProtoReader.StartSubItem(reader);
							Behave.Assets.InitialStateEnd result = Read(initialStateEnd, reader);
							ProtoReader.EndSubItem(token, reader);
							if (result != null)
							{
								target.InitialStateEnd = result;
							}
						}
					}
					else
					{
						if (instance == null)
						{
							Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
							ProtoReader.NoteObject(created, reader);
							instance = created;
						}
						Behave.Assets.MessageContainer target = instance;
						Behave.Assets.BroadcastAvailable broadcastAvailable = instance.BroadcastAvailable;
						SubItemToken token = ProtoReader.StartSubItem(reader);
						Behave.Assets.BroadcastAvailable result = Read(broadcastAvailable, reader);
						ProtoReader.EndSubItem(token, reader);
						if (result != null)
						{
							target.BroadcastAvailable = result;
						}
					}
				}
				else
				{
					// Field 1 may be the only field in the message, so the container must exist
					// before Type is set on it.
					if (instance == null)
					{
						Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
						ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// The varint is mapped value by value to MessageType, so 0 gives
					// BroadcastAvailable and 20 gives Ping. Any other value, such as 21 or -1,
					// reaches ThrowEnumException, which ends the read with an exception instead of
					// storing an unknown type.
					int value = reader.ReadInt32();
					switch (value)
					{
					case 0:
						messageType = MessageType.BroadcastAvailable;
						break;
					case 1:
						messageType = MessageType.InitialStateEnd;
						break;
					case 2:
						messageType = MessageType.AddAgent;
						break;
					case 3:
						messageType = MessageType.AddTree;
						break;
					case 4:
						messageType = MessageType.AddAgentTrees;
						break;
					case 5:
						messageType = MessageType.AddCollection;
						break;
					case 6:
						messageType = MessageType.UpdateTree;
						break;
					case 7:
						messageType = MessageType.UpdateCollection;
						break;
					case 8:
						messageType = MessageType.SetTreePlugged;
						break;
					case 9:
						messageType = MessageType.TickTree;
						break;
					case 10:
						messageType = MessageType.ResetTree;
						break;
					case 11:
						messageType = MessageType.AddOverride;
						break;
					case 12:
						messageType = MessageType.RemoveOverride;
						break;
					case 13:
						messageType = MessageType.UpdateOverride;
						break;
					case 14:
						messageType = MessageType.RemoveTree;
						break;
					case 15:
						messageType = MessageType.RemoveAgent;
						break;
					case 16:
						messageType = MessageType.RemoveCollection;
						break;
					case 17:
						messageType = MessageType.AddBreakPoint;
						break;
					case 18:
						messageType = MessageType.RemoveBreakPoint;
						break;
					case 19:
						messageType = MessageType.UpdateBreakPoint;
						break;
					case 20:
						messageType = MessageType.Ping;
						break;
					default:
						reader.ThrowEnumException(typeof(MessageType), value);
						break;
					}
					// Type is set on every occurrence of field 1, so when field 1 repeats, the
					// last value wins.
					instance.Type = messageType;
				}
			}
			// A container with no fields at all, such as a zero-length sub-message, still yields a
			// new registered object rather than null.
			if (instance == null)
			{
				Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
				ProtoReader.NoteObject(created, reader);
				instance = created;
			}
			return instance;
		}

		/// <summary>
		/// Writes Parameter as up to three fields: 1 the Component, 2 the type and 3 the name.
		/// </summary>
		private static void Write( Parameter instance, ProtoWriter writer)
		{
			// Only an exact Parameter is accepted; a derived type throws through
			// ThrowUnexpectedSubtype before anything is written.
			if (instance.GetType() != typeof(Parameter))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(Parameter), instance.GetType());
			}
			Behave.Assets.Component component = instance.m_Component;
			if (component != null)
			{
				// The Component goes out as a length-delimited net object with AsReference. The
				// first time a given instance is written its contents are emitted, and later
				// writes of that same instance carry only a reference, so one Component shared by
				// several Parameters is written once. The 22 passed here must match the 22 in
				// Read.
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteNetObject(component, writer, 22, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
			}
			ParameterType type = instance.m_Type;
			// Context is the default and is left out, which Read mirrors by treating a missing
			// field 2 as Context on a new object.
			if (type != ParameterType.Context)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				// The enum is written as its wire number: Context 0, String 1, Float 2. Any other
				// value throws through ThrowEnumException.
				switch (type)
				{
				case ParameterType.Context:
					ProtoWriter.WriteInt32(0, writer);
					break;
				case ParameterType.String:
					ProtoWriter.WriteInt32(1, writer);
					break;
				case ParameterType.Float:
					ProtoWriter.WriteInt32(2, writer);
					break;
				default:
					ProtoWriter.ThrowEnumException(writer, type);
					break;
				}
			}
			// A null name writes no field 3, so a reader merging into an existing Parameter keeps
			// that Parameter's old name.
			string name = instance.m_Name;
			if (name != null)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
		}

		/// <summary>
		/// Reads a Parameter, merging into instance when it is not null. Fields other than 1, 2 and 3 are
		/// skipped and discarded, unlike in the message types that keep extension data.
		/// </summary>
		private static  Parameter Read( Parameter instance, ProtoReader reader)
		{
			// type only reaches the instance when field 2 is present. Because Write leaves out
			// Context, reading a Context parameter into a reused instance whose m_Type is String
			// leaves it as String.
			ParameterType type = ParameterType.Context;
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (instance == null)
							{
								Behave.Assets.Parameter created = new Parameter();
								ProtoReader.NoteObject(created, reader);
								instance = created;
							}
							reader.SkipField();
						}
						else
						{
							if (instance == null)
							{
								Behave.Assets.Parameter created = new Parameter();
								ProtoReader.NoteObject(created, reader);
								instance = created;
							}
							Behave.Assets.Parameter target = instance;
							string text = reader.ReadString();
							// m_Name is replaced only when the read yields a string, so when field
							// 3 repeats, the last one wins.
							if (text != null)
							{
								target.m_Name = text;
							}
						}
					}
					else
					{
						if (instance == null)
						{
							Behave.Assets.Parameter created = new Parameter();
							ProtoReader.NoteObject(created, reader);
							instance = created;
						}
						// The same wire numbers as Write are used, 0 Context, 1 String and 2
						// Float, and other values throw.
						int value = reader.ReadInt32();
						switch (value)
						{
						case 0:
							type = ParameterType.Context;
							break;
						case 1:
							type = ParameterType.String;
							break;
						case 2:
							type = ParameterType.Float;
							break;
						default:
							reader.ThrowEnumException(typeof(ParameterType), value);
							break;
						}
						instance.m_Type = type;
					}
				}
				else
				{
					if (instance == null)
					{
						Behave.Assets.Parameter created = new Parameter();
						ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					var target = instance;
					// The existing m_Component is passed in so its contents can be merged. With
					// AsReference, a reference to a Component already read in this stream returns
					// that same object, so Parameters that shared a Component before writing share
					// it again after reading. Key 22 must match Write.
					Behave.Assets.Component component = (Behave.Assets.Component)BclHelpers.ReadNetObject(instance.m_Component, reader, 22, typeof(Behave.Assets.Component), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
					if (component != null)
					{
						target.m_Component = component;
					}
				}
			}
			if (instance == null)
			{
				Behave.Assets.Parameter created = new Parameter();
				ProtoReader.NoteObject(created, reader);
				instance = created;
			}
			return instance;
		}

		/// <summary>
		/// Writes ParameterValue as field 1 the Parameter, field 2 the string value and field 3 the
		/// float value, each only when set.
		/// </summary>
		private static void Write( ParameterValue instance, ProtoWriter writer)
		{
			if (instance.GetType() != typeof(ParameterValue))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(ParameterValue), instance.GetType());
			}
			Parameter parameter = instance.m_Parameter;
			if (parameter != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				// The Parameter is written as a reference-tracked net object with key 40, the same
				// scheme Parameter uses for its Component, so a Parameter used by many values is
				// written in full once.
				BclHelpers.WriteNetObject(parameter, writer, 40, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
			}
			string stringValue = instance.m_StringValue;
			if (stringValue != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(stringValue, writer);
			}
			float floatValue = instance.m_FloatValue;
			// Only a nonzero float is written, as a fixed 32-bit field. Because -0f equals 0f it
			// is also left out and reads back as the receiving instance's current value, while NaN
			// compares unequal to 0f and is written.
			if (floatValue != 0f)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(floatValue, writer);
			}
		}

		/// <summary>
		/// Reads a ParameterValue, merging into instance; fields other than 1 to 3 are skipped and
		/// discarded. Unlike Parameter's Read there is no local default, so each field present is
		/// stored directly and each absent one keeps the instance's current value.
		/// </summary>
		private static  ParameterValue Read( ParameterValue instance, ProtoReader reader)
		{
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (instance == null)
							{
								Behave.Assets.ParameterValue created = new ParameterValue();
								ProtoReader.NoteObject(created, reader);
								instance = created;
							}
							reader.SkipField();
						}
						else
						{
							if (instance == null)
							{
								Behave.Assets.ParameterValue created = new ParameterValue();
								ProtoReader.NoteObject(created, reader);
								instance = created;
							}
							// ReadSingle reads the 4-byte fixed field; a repeated field 3
							// overwrites, so the last value wins.
							instance.m_FloatValue = reader.ReadSingle();
						}
					}
					else
					{
						if (instance == null)
						{
							Behave.Assets.ParameterValue created = new ParameterValue();
							ProtoReader.NoteObject(created, reader);
							instance = created;
						}
						Behave.Assets.ParameterValue target = instance;
						string text = reader.ReadString();
						if (text != null)
						{
							target.m_StringValue = text;
						}
					}
				}
				else 
				{
					if (instance == null)
					{
						Behave.Assets.ParameterValue created = new ParameterValue();
						ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					var target = instance;
					// Key 40 must match Write. The existing m_Parameter is passed in for merging,
					// and a reference to a Parameter already read in this stream returns that same
					// object.
					Parameter parameter = (Parameter)BclHelpers.ReadNetObject(instance.m_Parameter, reader, 40, typeof(Parameter), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
					if (parameter != null)
					{
						target.m_Parameter = parameter;
					}
				}
			}
			if (instance == null)
			{
				Behave.Assets.ParameterValue created = new ParameterValue();
				ProtoReader.NoteObject(created, reader);
				instance = created;
			}
			return instance;
		}

		/// <summary>
		/// Writes Ping's Ticks as field 1 on every call, even when it is 0, and then any extension
		/// data held on the instance, so unknown fields kept by Read are written back after field
		/// 1.
		/// </summary>
		private static void Write( Ping instance, ProtoWriter writer)
		{
			if (instance.GetType() != typeof(Ping))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(Ping), instance.GetType());
			}
			long ticks = instance.Ticks;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt64(ticks, writer);
			ProtoWriter.AppendExtensionData(instance, writer);
		}

		/// <summary>
		/// Reads a Ping, merging into instance. Unknown field numbers are kept as extension data
		/// rather than skipped, which lets Write emit them again.
		/// </summary>
		private static  Ping Read( Ping instance, ProtoReader reader)
		{
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (instance == null)
					{
						Behave.Assets.Ping created = new Ping();
						ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					reader.AppendExtensionData(instance);
				}
				else
				{
					if (instance == null)
					{
						Behave.Assets.Ping created = new Ping();
						ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// Ticks is read as a varint Int64; a repeated field 1 overwrites, so the last
					// one wins.
					instance.Ticks = reader.ReadInt64();
				}
			}
			// An empty Ping sub-message still returns a new object, with Ticks left at the Ping's
			// own default.
			if (instance == null)
			{
				Behave.Assets.Ping created = new Ping();
				ProtoReader.NoteObject(created, reader);
				instance = created;
			}
			return instance;
		}

		/// <summary>
		/// Writes a Point as two optional fixed 32-bit floats. A coordinate of 0 is left out, so
		/// (0, 2.5) writes only field 2 and (0, 0) writes no fields at all.
		/// </summary>
		private static void Write( Point instance, ProtoWriter writer)
		{
			if (instance.GetType() != typeof(Point))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(Point), instance.GetType());
			}
			float x = instance.m_X;
			if (x != 0f)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(x, writer);
			}
			float y = instance.m_Y;
			if (y != 0f)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(y, writer);
			}
		}

		/// <summary>
		/// Reads a Point, merging into instance. Because zero fields are not written, reading into a
		/// reused Point with nonzero coordinates keeps the old value for any coordinate that was 0
		/// when written.
		/// </summary>
		private static  Point Read( Point instance, ProtoReader reader)
		{
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (instance == null)
						{
							Behave.Assets.Point created = new Point();
							ProtoReader.NoteObject(created, reader);
							instance = created;
						}
						// Unknown fields are skipped and not kept, so Point carries no extension
						// data between a read and a write.
						reader.SkipField();
					}
					else
					{
						if (instance == null)
						{
							Behave.Assets.Point created = new Point();
							ProtoReader.NoteObject(created, reader);
							instance = created;
						}
						instance.m_Y = reader.ReadSingle();
					}
				}
				else
				{
					if (instance == null)
					{
						Behave.Assets.Point created = new Point();
						ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					instance.m_X = reader.ReadSingle();
				}
			}
			if (instance == null)
			{
				Behave.Assets.Point created = new Point();
				ProtoReader.NoteObject(created, reader);
				instance = created;
			}
			return instance;
		}

		/// <summary>
		/// Writes RemoveAgent's ID as field 1 on every call, including an ID of 0, then appends the
		/// instance's extension data, in the same shape as Ping.
		/// </summary>
		private static void Write( RemoveAgent instance, ProtoWriter writer)
		{
			if (instance.GetType() != typeof(RemoveAgent))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(RemoveAgent), instance.GetType());
			}
			int id = instance.ID;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(id, writer);
			ProtoWriter.AppendExtensionData(instance, writer);
		}

		/// <summary>
		/// Reads a RemoveAgent, merging into instance; field 1 sets ID, and every other field is
		/// kept as extension data for Write to emit again.
		/// </summary>
		private static  RemoveAgent Read( RemoveAgent instance, ProtoReader reader)
		{
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (instance == null)
					{
						Behave.Assets.RemoveAgent created = new RemoveAgent();
						ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					reader.AppendExtensionData(instance);
				}
				else
				{
					if (instance == null)
					{
						Behave.Assets.RemoveAgent created = new RemoveAgent();
						ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					instance.ID = reader.ReadInt32();
				}
			}
			// With no fields at all, the result is a new RemoveAgent whose ID is the type's own
			// default, which Write will then send as field 1.
			if (instance == null)
			{
				Behave.Assets.RemoveAgent created = new RemoveAgent();
				ProtoReader.NoteObject(created, reader);
				instance = created;
			}
			return instance;
		}
	}
}
