using System;
using Behave.Assets;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Behave.Debugger
{
	internal sealed partial class Serializer : TypeModel
	{
		/// <summary>
		/// Reads one MessageContainer from the current sub-message, reusing a when it is not null.
		/// Field 1 carries the MessageType. Fields 2 to 22 each carry one payload message. Any
		/// other field number is kept as extension data, so fields this reader does not know still
		/// survive a read followed by a write.
		/// </summary>
		private static Behave.Assets.MessageContainer Read(Behave.Assets.MessageContainer a, ProtoReader c)
		{
			// The local type starts at MessageType.BroadcastAvailable, which is value 0. a.Type is
			// only assigned when field 1 is present, so a message without field 1 leaves Type as
			// the container's own default.
			MessageType messageType = MessageType.BroadcastAvailable;
			int num;
			// ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends
			// the loop. The loop does not depend on a declared length.
			while ((num = c.ReadFieldHeader()) > 0)
			{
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
																										// Every branch creates the container lazily and
																										// registers it through NoteObject before reading
																										// into it. This lets a reference seen later in the
																										// stream resolve to this same instance.
																										if (a == null)
																										{
																											Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																											ProtoReader.NoteObject(created, c);
																											a = created;
																										}
																										// Unknown field numbers are appended as extension
																										// data instead of being skipped. A newer peer can
																										// therefore add message kinds without breaking this
																										// reader.
																										c.AppendExtensionData(a);
																									}
																									else
																									{
																										if (a == null)
																										{
																											Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																											ProtoReader.NoteObject(created, c);
																											a = created;
																										}
																										// The existing payload is passed into Read so that a
																										// repeated field 22 merges into the same Ping
																										// instead of replacing it. A null result leaves the
																										// current value untouched.
																										Behave.Assets.MessageContainer target = a;
																										Behave.Assets.Ping ping = a.Ping;
																										// StartSubItem and EndSubItem must bracket the
																										// nested Read. The token bounds the length-prefixed
																										// payload, and EndSubItem checks that the nested
																										// reader consumed exactly that length.
																										SubItemToken token = ProtoReader.StartSubItem(c);
																										Behave.Assets.Ping result = Read(ping, c);
																										ProtoReader.EndSubItem(token, c);
																										if (result != null)
																										{
																											target.Ping = result;
																										}
																									}
																								}
																								else
																								{
																									if (a == null)
																									{
																										Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																										ProtoReader.NoteObject(created, c);
																										a = created;
																									}
																									Behave.Assets.MessageContainer target = a;
																									Behave.Assets.RemoveCollection removeCollection = a.RemoveCollection;
																									SubItemToken token = ProtoReader.StartSubItem(c);
																									Behave.Assets.RemoveCollection result = Read(removeCollection, c);
																									ProtoReader.EndSubItem(token, c);
																									if (result != null)
																									{
																										target.RemoveCollection = result;
																									}
																								}
																							}
																							else
																							{
																								if (a == null)
																								{
																									Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																									ProtoReader.NoteObject(created, c);
																									a = created;
																								}
																								Behave.Assets.MessageContainer target = a;
																								Behave.Assets.UpdateCollection updateCollection = a.UpdateCollection;
																								SubItemToken token = ProtoReader.StartSubItem(c);
																								Behave.Assets.UpdateCollection result = Read(updateCollection, c);
																								ProtoReader.EndSubItem(token, c);
																								if (result != null)
																								{
																									target.UpdateCollection = result;
																								}
																							}
																						}
																						else
																						{
																							if (a == null)
																							{
																								Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																								ProtoReader.NoteObject(created, c);
																								a = created;
																							}
																							Behave.Assets.MessageContainer target = a;
																							Behave.Assets.AddCollection addCollection = a.AddCollection;
																							SubItemToken token = ProtoReader.StartSubItem(c);
																							Behave.Assets.AddCollection result = Read(addCollection, c);
																							ProtoReader.EndSubItem(token, c);
																							if (result != null)
																							{
																								target.AddCollection = result;
																							}
																						}
																					}
																					else
																					{
																						if (a == null)
																						{
																							Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																							ProtoReader.NoteObject(created, c);
																							a = created;
																						}
																						Behave.Assets.MessageContainer target = a;
																						Behave.Assets.UpdateBreakPoint updateBreakPoint = a.UpdateBreakPoint;
																						SubItemToken token = ProtoReader.StartSubItem(c);
																						Behave.Assets.UpdateBreakPoint result = Read(updateBreakPoint, c);
																						ProtoReader.EndSubItem(token, c);
																						if (result != null)
																						{
																							target.UpdateBreakPoint = result;
																						}
																					}
																				}
																				else
																				{
																					if (a == null)
																					{
																						Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																						ProtoReader.NoteObject(created, c);
																						a = created;
																					}
																					Behave.Assets.MessageContainer target = a;
																					Behave.Assets.RemoveBreakPoint removeBreakPoint = a.RemoveBreakPoint;
																					SubItemToken token = ProtoReader.StartSubItem(c);
																					Behave.Assets.RemoveBreakPoint result = Read(removeBreakPoint, c);
																					ProtoReader.EndSubItem(token, c);
																					if (result != null)
																					{
																						target.RemoveBreakPoint = result;
																					}
																				}
																			}
																			else
																			{
																				if (a == null)
																				{
																					Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																					ProtoReader.NoteObject(created, c);
																					a = created;
																				}
																				Behave.Assets.MessageContainer target = a;
																				Behave.Assets.AddBreakPoint addBreakPoint = a.AddBreakPoint;
																				SubItemToken token = ProtoReader.StartSubItem(c);
																				Behave.Assets.AddBreakPoint result = Read(addBreakPoint, c);
																				ProtoReader.EndSubItem(token, c);
																				if (result != null)
																				{
																					target.AddBreakPoint = result;
																				}
																			}
																		}
																		else
																		{
																			if (a == null)
																			{
																				Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																				ProtoReader.NoteObject(created, c);
																				a = created;
																			}
																			Behave.Assets.MessageContainer target = a;
																			Behave.Assets.RemoveAgent removeAgent = a.RemoveAgent;
																			SubItemToken token = ProtoReader.StartSubItem(c);
																			Behave.Assets.RemoveAgent result = Read(removeAgent, c);
																			ProtoReader.EndSubItem(token, c);
																			if (result != null)
																			{
																				target.RemoveAgent = result;
																			}
																		}
																	}
																	else
																	{
																		if (a == null)
																		{
																			Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																			ProtoReader.NoteObject(created, c);
																			a = created;
																		}
																		Behave.Assets.MessageContainer target = a;
																		Behave.Assets.RemoveTree removeTree = a.RemoveTree;
																		SubItemToken token = ProtoReader.StartSubItem(c);
																		Behave.Assets.RemoveTree result = Read(removeTree, c);
																		ProtoReader.EndSubItem(token, c);
																		if (result != null)
																		{
																			target.RemoveTree = result;
																		}
																	}
																}
																else
																{
																	if (a == null)
																	{
																		Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																		ProtoReader.NoteObject(created, c);
																		a = created;
																	}
																	Behave.Assets.MessageContainer target = a;
																	Behave.Assets.UpdateOverride updateOverride = a.UpdateOverride;
																	SubItemToken token = ProtoReader.StartSubItem(c);
																	Behave.Assets.UpdateOverride result = Read(updateOverride, c);
																	ProtoReader.EndSubItem(token, c);
																	if (result != null)
																	{
																		target.UpdateOverride = result;
																	}
																}
															}
															else
															{
																if (a == null)
																{
																	Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																	ProtoReader.NoteObject(created, c);
																	a = created;
																}
																Behave.Assets.MessageContainer target = a;
																Behave.Assets.RemoveOverride removeOverride = a.RemoveOverride;
																SubItemToken token = ProtoReader.StartSubItem(c);
																Behave.Assets.RemoveOverride result = Read(removeOverride, c);
																ProtoReader.EndSubItem(token, c);
																if (result != null)
																{
																	target.RemoveOverride = result;
																}
															}
														}
														else
														{
															if (a == null)
															{
																Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
																ProtoReader.NoteObject(created, c);
																a = created;
															}
															Behave.Assets.MessageContainer target = a;
															Behave.Assets.AddOverride addOverride = a.AddOverride;
															SubItemToken token = ProtoReader.StartSubItem(c);
															Behave.Assets.AddOverride result = Read(addOverride, c);
															ProtoReader.EndSubItem(token, c);
															if (result != null)
															{
																target.AddOverride = result;
															}
														}
													}
													else
													{
														if (a == null)
														{
															Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
															ProtoReader.NoteObject(created, c);
															a = created;
														}
														Behave.Assets.MessageContainer target = a;
														Behave.Assets.ResetTree resetTree = a.ResetTree;
														SubItemToken token = ProtoReader.StartSubItem(c);
														Behave.Assets.ResetTree result = Read(resetTree, c);
														ProtoReader.EndSubItem(token, c);
														if (result != null)
														{
															target.ResetTree = result;
														}
													}
												}
												else
												{
													if (a == null)
													{
														Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
														ProtoReader.NoteObject(created, c);
														a = created;
													}
													Behave.Assets.MessageContainer target = a;
													Behave.Assets.TickTree tickTree = a.TickTree;
													SubItemToken token = ProtoReader.StartSubItem(c);
													Behave.Assets.TickTree result = Read(tickTree, c);
													ProtoReader.EndSubItem(token, c);
													if (result != null)
													{
														target.TickTree = result;
													}
												}
											}
											else
											{
												if (a == null)
												{
													Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
													ProtoReader.NoteObject(created, c);
													a = created;
												}
												Behave.Assets.MessageContainer target = a;
												Behave.Assets.SetTreePlugged setTreePlugged = a.SetTreePlugged;
												SubItemToken token = ProtoReader.StartSubItem(c);
												Behave.Assets.SetTreePlugged result = Read(setTreePlugged, c);
												ProtoReader.EndSubItem(token, c);
												if (result != null)
												{
													target.SetTreePlugged = result;
												}
											}
										}
										else
										{
											if (a == null)
											{
												Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
												ProtoReader.NoteObject(created, c);
												a = created;
											}
											Behave.Assets.MessageContainer target = a;
											Behave.Assets.UpdateTree updateTree = a.UpdateTree;
											SubItemToken token = ProtoReader.StartSubItem(c);
											Behave.Assets.UpdateTree result = Read(updateTree, c);
											ProtoReader.EndSubItem(token, c);
											if (result != null)
											{
												target.UpdateTree = result;
											}
										}
									}
									else
									{
										if (a == null)
										{
											Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
											ProtoReader.NoteObject(created, c);
											a = created;
										}
										Behave.Assets.MessageContainer target = a;
										Behave.Assets.AddAgentTrees addAgentTrees = a.AddAgentTrees;
										SubItemToken token = ProtoReader.StartSubItem(c);
										Behave.Assets.AddAgentTrees result = Read(addAgentTrees, c);
										ProtoReader.EndSubItem(token, c);
										if (result != null)
										{
											target.AddAgentTrees = result;
										}
									}
								}
								else
								{
									if (a == null)
									{
										Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
										ProtoReader.NoteObject(created, c);
										a = created;
									}
									Behave.Assets.MessageContainer target = a;
									Behave.Assets.AddTree addTree = a.AddTree;
									SubItemToken token = ProtoReader.StartSubItem(c);
									Behave.Assets.AddTree result = Read(addTree, c);
									ProtoReader.EndSubItem(token, c);
									if (result != null)
									{
										target.AddTree = result;
									}
								}
							}
							else
							{
								if (a == null)
								{
									Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
									ProtoReader.NoteObject(created, c);
									a = created;
								}
								Behave.Assets.MessageContainer target = a;
								Behave.Assets.AddAgent addAgent = a.AddAgent;
								SubItemToken token = ProtoReader.StartSubItem(c);
								Behave.Assets.AddAgent result = Read(addAgent, c);
								ProtoReader.EndSubItem(token, c);
								if (result != null)
								{
									target.AddAgent = result;
								}
							}
						}
						else
						{
							if (a == null)
							{
								Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
								ProtoReader.NoteObject(created, c);
								a = created;
							}
							Behave.Assets.MessageContainer target = a;
							Behave.Assets.InitialStateEnd initialStateEnd = a.InitialStateEnd;
							SubItemToken token = ProtoReader.StartSubItem(c);
							Behave.Assets.InitialStateEnd result = Read(initialStateEnd, c);
							ProtoReader.EndSubItem(token, c);
							if (result != null)
							{
								target.InitialStateEnd = result;
							}
						}
					}
					else
					{
						if (a == null)
						{
							Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
							ProtoReader.NoteObject(created, c);
							a = created;
						}
						Behave.Assets.MessageContainer target = a;
						Behave.Assets.BroadcastAvailable broadcastAvailable = a.BroadcastAvailable;
						SubItemToken token = ProtoReader.StartSubItem(c);
						Behave.Assets.BroadcastAvailable result = Read(broadcastAvailable, c);
						ProtoReader.EndSubItem(token, c);
						if (result != null)
						{
							target.BroadcastAvailable = result;
						}
					}
				}
				else
				{
					if (a == null)
					{
						Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
						ProtoReader.NoteObject(created, c);
						a = created;
					}
					// The wire values 0 to 20 map one to one onto MessageType members. Each
					// payload field number equals that value plus 2, so AddAgent is value 2 and
					// sits in field 4. Renumbering either side breaks compatibility with an
					// existing peer.
					int value = c.ReadInt32();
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
						// An out-of-range value such as 21 throws instead of being stored. This
						// means a message type added by a newer peer fails the whole read rather
						// than being silently dropped.
						c.ThrowEnumException(typeof(MessageType), value);
						break;
					}
					a.Type = messageType;
				}
			}
			// An empty message, with no fields at all, still yields a fresh registered container,
			// so callers never get null back.
			if (a == null)
			{
				Behave.Assets.MessageContainer created = new Behave.Assets.MessageContainer();
				ProtoReader.NoteObject(created, c);
				a = created;
			}
			return a;
		}

		/// <summary>
		/// Writes a Parameter. An exact type match is required because this model has no subtype
		/// handling, so a derived instance throws instead of losing its extra data.
		/// </summary>
		private static void Write( Parameter a, ProtoWriter c)
		{
			if (a.GetType() != typeof(Parameter))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(Parameter), a.GetType());
			}
			Behave.Assets.Component m_Component = a.m_Component;
			if (m_Component != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, c);
				// The component is written as a net object with AsReference, under key 22. A
				// component shared by several parameters is emitted once and referenced
				// afterwards, and the read side uses the same key and options.
				BclHelpers.WriteNetObject(m_Component, c, 22, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
			}
			ParameterType m_Type = a.m_Type;
			// Context is the default, value 0, so it is not written. The reader starts from
			// Context, so the round trip is unchanged.
			if (m_Type != ParameterType.Context)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, c);
				switch (m_Type)
				{
				case ParameterType.Context:
					ProtoWriter.WriteInt32(0, c);
					break;
				case ParameterType.String:
					ProtoWriter.WriteInt32(1, c);
					break;
				case ParameterType.Float:
					ProtoWriter.WriteInt32(2, c);
					break;
				default:
					// Any enum value outside Context, String and Float throws rather than writing
					// an unknown number.
					ProtoWriter.ThrowEnumException(c, m_Type);
					break;
				}
			}
			string m_Name = a.m_Name;
			// A null name writes no field. On read the field is then absent, and m_Name keeps
			// whatever value the object already had.
			if (m_Name != null)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.String, c);
				ProtoWriter.WriteString(m_Name, c);
			}
		}

		/// <summary>
		/// Reads a Parameter, merging into a when a is not null. Fields other than 1, 2 and 3 are
		/// skipped and discarded, unlike in the message types that keep extension data.
		/// </summary>
		private static  Parameter Read( Parameter a, ProtoReader c)
		{
			// When field 2 is absent, m_Type is never assigned, so the object's existing or
			// constructed value stands. This matches the writer, which omits Context.
			ParameterType m_Type = ParameterType.Context;
			int num;
			while ((num = c.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (a == null)
							{
								Behave.Assets.Parameter created = new Parameter();
								ProtoReader.NoteObject(created, c);
								a = created;
							}
							c.SkipField();
						}
						else
						{
							if (a == null)
							{
								Behave.Assets.Parameter created = new Parameter();
								ProtoReader.NoteObject(created, c);
								a = created;
							}
							Behave.Assets.Parameter target = a;
							string text = c.ReadString();
							if (text != null)
							{
								target.m_Name = text;
							}
						}
					}
					else
					{
						if (a == null)
						{
							Behave.Assets.Parameter created = new Parameter();
							ProtoReader.NoteObject(created, c);
							a = created;
						}
						int value = c.ReadInt32();
						switch (value)
						{
						case 0:
							m_Type = ParameterType.Context;
							break;
						case 1:
							m_Type = ParameterType.String;
							break;
						case 2:
							m_Type = ParameterType.Float;
							break;
						default:
							c.ThrowEnumException(typeof(ParameterType), value);
							break;
						}
						a.m_Type = m_Type;
					}
				}
				else
				{
					if (a == null)
					{
						Behave.Assets.Parameter created = new Parameter();
						ProtoReader.NoteObject(created, c);
						a = created;
					}
					var target = a;
					// The existing component is passed in so that reference tracking can reuse or
					// fill it. This key, 22, must match the one used in Write.
					Behave.Assets.Component component = (Behave.Assets.Component)BclHelpers.ReadNetObject(a.m_Component, c, 22, typeof(Behave.Assets.Component), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
					if (component != null)
					{
						target.m_Component = component;
					}
				}
			}
			if (a == null)
			{
				Behave.Assets.Parameter created = new Parameter();
				ProtoReader.NoteObject(created, c);
				a = created;
			}
			return a;
		}

		/// <summary>
		/// Writes a ParameterValue. Its parameter is tracked by reference under key 40, so several
		/// values pointing at one Parameter share a single instance after reading.
		/// </summary>
		private static void Write( ParameterValue a, ProtoWriter c)
		{
			if (a.GetType() != typeof(ParameterValue))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(ParameterValue), a.GetType());
			}
			Parameter m_Parameter = a.m_Parameter;
			if (m_Parameter != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, c);
				BclHelpers.WriteNetObject(m_Parameter, c, 40, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
			}
			string m_StringValue = a.m_StringValue;
			if (m_StringValue != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, c);
				ProtoWriter.WriteString(m_StringValue, c);
			}
			float m_FloatValue = a.m_FloatValue;
			// A float of exactly 0 is omitted, so a value of 0 reads back as the field's existing
			// value rather than as an explicit zero. Negative zero also compares equal to 0 and is
			// omitted, so its sign is lost.
			if (m_FloatValue != 0f)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, c);
				ProtoWriter.WriteSingle(m_FloatValue, c);
			}
		}

		/// <summary>
		/// Reads a ParameterValue. Unknown fields are skipped, not preserved.
		/// </summary>
		private static  ParameterValue Read( ParameterValue a, ProtoReader c)
		{
			int num;
			while ((num = c.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (a == null)
							{
								Behave.Assets.ParameterValue created = new ParameterValue();
								ProtoReader.NoteObject(created, c);
								a = created;
							}
							c.SkipField();
						}
						else
						{
							if (a == null)
							{
								Behave.Assets.ParameterValue created = new ParameterValue();
								ProtoReader.NoteObject(created, c);
								a = created;
							}
							a.m_FloatValue = c.ReadSingle();
						}
					}
					else
					{
						if (a == null)
						{
							Behave.Assets.ParameterValue created = new ParameterValue();
							ProtoReader.NoteObject(created, c);
							a = created;
						}
						Behave.Assets.ParameterValue target = a;
						string text = c.ReadString();
						if (text != null)
						{
							target.m_StringValue = text;
						}
					}
				}
				else 
				{
					if (a == null)
					{
						Behave.Assets.ParameterValue created = new ParameterValue();
						ProtoReader.NoteObject(created, c);
						a = created;
					}
					var target = a;
					// This key, 40, and these options must stay identical to
					// Write(ParameterValue), or references will not resolve.
					Parameter parameter = (Parameter)BclHelpers.ReadNetObject(a.m_Parameter, c, 40, typeof(Parameter), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
					if (parameter != null)
					{
						target.m_Parameter = parameter;
					}
				}
			}
			if (a == null)
			{
				Behave.Assets.ParameterValue created = new ParameterValue();
				ProtoReader.NoteObject(created, c);
				a = created;
			}
			return a;
		}

		/// <summary>
		/// Ticks is always written, even when it is 0. Extension data captured on read is appended
		/// afterwards, so unknown fields are passed through.
		/// </summary>
		private static void Write( Ping a, ProtoWriter c)
		{
			if (a.GetType() != typeof(Ping))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(Ping), a.GetType());
			}
			long ticks = a.Ticks;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, c);
			ProtoWriter.WriteInt64(ticks, c);
			ProtoWriter.AppendExtensionData(a, c);
		}

		/// <summary>
		/// Reads a Ping. Fields other than 1 are kept as extension data, so a re-written Ping
		/// forwards them unchanged.
		/// </summary>
		private static  Ping Read( Ping a, ProtoReader c)
		{
			int num;
			while ((num = c.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (a == null)
					{
						Behave.Assets.Ping created = new Ping();
						ProtoReader.NoteObject(created, c);
						a = created;
					}
					c.AppendExtensionData(a);
				}
				else
				{
					if (a == null)
					{
						Behave.Assets.Ping created = new Ping();
						ProtoReader.NoteObject(created, c);
						a = created;
					}
					a.Ticks = c.ReadInt64();
				}
			}
			if (a == null)
			{
				Behave.Assets.Ping created = new Ping();
				ProtoReader.NoteObject(created, c);
				a = created;
			}
			return a;
		}

		/// <summary>
		/// Both coordinates are omitted when they are 0. For example, (0, 3.5) writes only field 2,
		/// and reading it into a fresh Point gives m_X = 0.
		/// </summary>
		private static void Write( Point a, ProtoWriter c)
		{
			if (a.GetType() != typeof(Point))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(Point), a.GetType());
			}
			float m_X = a.m_X;
			if (m_X != 0f)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, c);
				ProtoWriter.WriteSingle(m_X, c);
			}
			float m_Y = a.m_Y;
			if (m_Y != 0f)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, c);
				ProtoWriter.WriteSingle(m_Y, c);
			}
		}

		/// <summary>
		/// Reads a Point, merging into a. Because zero fields are not written, reading into a
		/// reused Point with nonzero coordinates keeps the old value for any coordinate that was 0
		/// when written.
		/// </summary>
		private static  Point Read( Point a, ProtoReader c)
		{
			int num;
			while ((num = c.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (a == null)
						{
							Behave.Assets.Point created = new Point();
							ProtoReader.NoteObject(created, c);
							a = created;
						}
						c.SkipField();
					}
					else
					{
						if (a == null)
						{
							Behave.Assets.Point created = new Point();
							ProtoReader.NoteObject(created, c);
							a = created;
						}
						a.m_Y = c.ReadSingle();
					}
				}
				else
				{
					if (a == null)
					{
						Behave.Assets.Point created = new Point();
						ProtoReader.NoteObject(created, c);
						a = created;
					}
					a.m_X = c.ReadSingle();
				}
			}
			if (a == null)
			{
				Behave.Assets.Point created = new Point();
				ProtoReader.NoteObject(created, c);
				a = created;
			}
			return a;
		}

		/// <summary>
		/// The ID is always written, including 0, so an agent with ID 0 round-trips explicitly.
		/// Extension data follows it.
		/// </summary>
		private static void Write( RemoveAgent a, ProtoWriter c)
		{
			if (a.GetType() != typeof(RemoveAgent))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(RemoveAgent), a.GetType());
			}
			int iD = a.ID;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, c);
			ProtoWriter.WriteInt32(iD, c);
			ProtoWriter.AppendExtensionData(a, c);
		}

		/// <summary>
		/// Reads a RemoveAgent. Unknown fields go into extension data so they survive being
		/// forwarded.
		/// </summary>
		private static  RemoveAgent Read( RemoveAgent a, ProtoReader c)
		{
			int num;
			while ((num = c.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (a == null)
					{
						Behave.Assets.RemoveAgent created = new RemoveAgent();
						ProtoReader.NoteObject(created, c);
						a = created;
					}
					c.AppendExtensionData(a);
				}
				else
				{
					if (a == null)
					{
						Behave.Assets.RemoveAgent created = new RemoveAgent();
						ProtoReader.NoteObject(created, c);
						a = created;
					}
					// A repeated field 1 overwrites the ID, so the last value in the stream wins.
					a.ID = c.ReadInt32();
				}
			}
			if (a == null)
			{
				Behave.Assets.RemoveAgent created = new RemoveAgent();
				ProtoReader.NoteObject(created, c);
				a = created;
			}
			return a;
		}
	}
}
