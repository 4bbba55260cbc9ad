/*
 * Builds the opcode dispatch table for a stack-based interpreter and adds three small helpers.
 * Each table entry maps an opcode object's numeric key (its `a` field, taken from a member of
 * `arh`) to an `Sa.h` that pairs the opcode with an `Sa.g` handler receiving the current
 * instruction `I`. All handlers work on shared state: operands are taken with `bbw`, results are
 * handed to `ayx`, slot arrays `aqb` and `arc` hold per-frame values, and `awh` jumps to a `uint`
 * target. Most entries forward to other `Sa` methods. The inline ones cover constants,
 * comparisons, conditional branches, checked narrowing, field reads, token handles and reflective
 * static calls. Binary handlers call `bbw` for the right operand before the left, so reordering
 * those calls swaps the operands.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ae.a
{
	internal sealed partial class Sa
	{
		/// <summary>
		/// Returns a new table on each call. The collection initializer uses `Add`, so two opcodes
		/// with the same key would make this throw `ArgumentException` instead of one entry
		/// silently replacing the other.
		/// </summary>
		private Dictionary<int, Sa.h> arl()
		{
			// 256 is only the initial capacity. The dictionary still grows if more entries are
			// added.
			return new Dictionary<int, Sa.h>(256)
			{
				{
					this.arh.Wa.a,
					new Sa.h(this.arh.Wa, new Sa.g(this.bdr))
				},
				{
					this.arh.Va.a,
					new Sa.h(this.arh.Va, delegate(I instruction)
					{
						// The instruction's `R.a` is a token that `asw` resolves to a field.
						// Passing null to `GetValue` reads a static field, and the raw object is
						// wrapped by `aa` using the declared field type, not the runtime type of
						// the value.
						int token = ((R)instruction).a;
						FieldInfo fieldInfo = this.asw(token);
						this.ayx(aa.dRAtXWI2XU3kkOd2eDe28x(fieldInfo.GetValue(null), fieldInfo.FieldType));
					})
				},
				{
					this.arh.Na.a,
					new Sa.h(this.arh.Na, delegate(I instruction)
					{
						// This handler and the ushort, double, `Ca.a` and `Sa.aqw` handlers differ
						// only in the `Type` they pass to `axx`.
						this.axx(typeof(short));
					})
				},
				{
					this.arh.K.a,
					new Sa.h(this.arh.K, delegate(I instruction)
					{
						this.bdv();
					})
				},
				{
					this.arh.mc.a,
					new Sa.h(this.arh.mc, delegate(I instruction)
					{
						// Pushes a new `R` holding the constant 8. The handlers that push 4, 1 and
						// 2 follow the same pattern with their own values.
						R r = new R();
						r.a = 8;
						this.ayx(r);
					})
				},
				{
					this.arh.dc.a,
					new Sa.h(this.arh.dc, new Sa.g(this.avo))
				},
				{
					this.arh.bhv.a,
					new Sa.h(this.arh.bhv, new Sa.g(this.axu))
				},
				{
					this.arh.lc.a,
					new Sa.h(this.arh.lc, delegate(I instruction)
					{
						// Narrows the value to a byte under overflow checking, choosing the cast
						// from the value's kind code `b`. For kind 17, the int is first
						// reinterpreted as uint, so 200 passes but -1 becomes 4294967295 and
						// throws `OverflowException`.
						I value = this.bbw();
						int kind = value.b;
						byte result;
						switch (kind)
						{
						case 17:
							result = checked((byte)(uint)((R)value).a);
							break;
						case 23:
							result = checked((byte)(ulong)((S)value).a);
							break;
						case 16:
							// `Convert.ToUInt64` throws `OverflowException` for negative numbers
							// before the byte check is reached.
							result = checked((byte)Convert.ToUInt64(((M)value).a));
							break;
						case 1:
							result = checked((byte)((N)value).a);
							break;
						default:
							// Any kind other than 17, 23, 16 or 1 is rejected here, before any
							// result is pushed.
							throw new InvalidOperationException();
						}
						R r = new R();
						// The byte is widened back into the int field of a new `R`, so the pushed
						// value lies in 0..255.
						r.a = result;
						this.ayx(r);
					})
				},
				{
					this.arh.Mb.a,
					new Sa.h(this.arh.Mb, delegate(I instruction)
					{
						// Several opcodes are mapped only so that executing them fails with
						// `NotSupportedException`. Each one's message comes from `bme` with its
						// own key.
						throw new NotSupportedException(af.S.A.bme(-516173395));
					})
				},
				{
					this.arh.n.a,
					new Sa.h(this.arh.n, new Sa.g(this.ayu))
				},
				{
					this.arh.R.a,
					new Sa.h(this.arh.R, new Sa.g(this.asu))
				},
				{
					this.arh.h.a,
					new Sa.h(this.arh.h, new Sa.g(this.avx))
				},
				{
					this.arh.qb.a,
					new Sa.h(this.arh.qb, new Sa.g(this.aya))
				},
				{
					this.arh.ub.a,
					new Sa.h(this.arh.ub, new Sa.g(this.azh))
				},
				{
					this.arh.la.a,
					new Sa.h(this.arh.la, new Sa.g(this.bds))
				},
				{
					this.arh.Tb.a,
					new Sa.h(this.arh.Tb, new Sa.g(this.atk))
				},
				{
					this.arh.S.a,
					new Sa.h(this.arh.S, delegate(I instruction)
					{
						this.atj(false);
					})
				},
				{
					this.arh.Za.a,
					new Sa.h(this.arh.Za, delegate(I instruction)
					{
						// Pushes the instruction object itself, so the operand it carries becomes
						// the stack value.
						this.ayx(instruction);
					})
				},
				{
					this.arh.Ga.a,
					new Sa.h(this.arh.Ga, new Sa.g(this.atv))
				},
				{
					this.arh.Kb.a,
					new Sa.h(this.arh.Kb, new Sa.g(this.baw))
				},
				{
					this.arh.ea.a,
					new Sa.h(this.arh.ea, new Sa.g(this.bdt))
				},
				{
					this.arh.Bc.a,
					new Sa.h(this.arh.Bc, new Sa.g(this.bdq))
				},
				{
					this.arh.y.a,
					new Sa.h(this.arh.y, delegate(I instruction)
					{
						P p = (P)instruction;
						// `P.a` selects a slot in `aqb`. The popped value goes to the slot's
						// `u38`-suffixed method, the counterpart of the `STEM`-suffixed method
						// that other handlers use to read slots.
						this.aqb[(int)p.a].x45xhvq74czv4wgycuxkwm4a4d237krwjtu38sNrTxmZN4N(this.bbw());
					})
				},
				{
					this.arh.Pc.a,
					new Sa.h(this.arh.Pc, new Sa.g(this.axl))
				},
				{
					this.arh.T.a,
					new Sa.h(this.arh.T, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						// `aut` takes the operands as left then right. Its flag is true here and
						// false in the `za` handler, so the two opcodes share one routine.
						this.ayx(this.aut(left, right, true));
					})
				},
				{
					this.arh.xa.a,
					new Sa.h(this.arh.xa, new Sa.g(this.asv))
				},
				{
					this.arh.Yb.a,
					new Sa.h(this.arh.Yb, new Sa.g(this.azd))
				},
				{
					this.arh.kb.a,
					new Sa.h(this.arh.kb, delegate(I instruction)
					{
						R r = new R();
						r.a = 4;
						this.ayx(r);
					})
				},
				{
					this.arh.cd.a,
					new Sa.h(this.arh.cd, new Sa.g(this.awf))
				},
				{
					this.arh.Xc.a,
					new Sa.h(this.arh.Xc, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						// For a left operand of kind 1, `arq` decides and `avj` does not; for any
						// other kind it is the reverse. The `bc` handler assigns the two routines
						// the opposite way round, so swapping them changes which branch is taken.
						bool flag = (left.b == 1) ? (!this.arq(left, right)) : (!this.avj(left, right));
						if (flag)
						{
							// Branch targets are read from the instruction as `V.a` and given to
							// `awh`. If the condition is false, nothing happens and execution
							// falls through.
							uint target = ((V)instruction).a;
							this.awh(target);
						}
					})
				},
				{
					this.arh.w.a,
					new Sa.h(this.arh.w, delegate(I instruction)
					{
						this.axx(typeof(ushort));
					})
				},
				{
					this.arh.r.a,
					new Sa.h(this.arh.r, new Sa.g(this.bdw))
				},
				{
					this.arh.Ma.a,
					new Sa.h(this.arh.Ma, delegate(I instruction)
					{
						R r = new R();
						r.a = 1;
						this.ayx(r);
					})
				},
				{
					this.arh.da.a,
					new Sa.h(this.arh.da, new Sa.g(this.azx))
				},
				{
					this.arh.eb.a,
					new Sa.h(this.arh.eb, new Sa.g(this.auq))
				},
				{
					this.arh.Pa.a,
					new Sa.h(this.arh.Pa, delegate(I instruction)
					{
						throw new NotSupportedException(af.S.A.bme(-516172755));
					})
				},
				{
					this.arh.Xb.a,
					new Sa.h(this.arh.Xb, new Sa.g(this.auh))
				},
				{
					this.arh.Eb.a,
					new Sa.h(this.arh.Eb, new Sa.g(this.atc))
				},
				{
					this.arh.kc.a,
					new Sa.h(this.arh.kc, delegate(I instruction)
					{
					})
				},
				{
					this.arh.Gc.a,
					new Sa.h(this.arh.Gc, new Sa.g(this.bbx))
				},
				{
					this.arh.sc.a,
					new Sa.h(this.arh.sc, new Sa.g(this.auu))
				},
				{
					this.arh.tc.a,
					new Sa.h(this.arh.tc, delegate(I instruction)
					{
						int token = ((R)instruction).a;
						// The type token is resolved with the same `ase(token, true)` call used by
						// the cast and type-handle handlers.
						Type type = this.ase(token, true);
						R r = new R();
						// `Marshal.SizeOf` gives the unmanaged size of the type. It throws
						// `ArgumentException` for types with no unmanaged layout, such as generic
						// types.
						r.a = Marshal.SizeOf(type);
						this.ayx(r);
					})
				},
				{
					this.arh.p.a,
					new Sa.h(this.arh.p, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						R r = new R();
						// Comparison results are pushed as an int `R` of 1 or 0, not as a bool.
						r.a = (this.avj(left, right) ? 1 : 0);
						this.ayx(r);
					})
				},
				{
					this.arh.pa.a,
					new Sa.h(this.arh.pa, new Sa.g(this.awv))
				},
				{
					this.arh.Wc.a,
					new Sa.h(this.arh.Wc, new Sa.g(this.aru))
				},
				{
					this.arh.Ya.a,
					new Sa.h(this.arh.Ya, new Sa.g(this.bbl))
				},
				{
					this.arh.za.a,
					new Sa.h(this.arh.za, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						this.ayx(this.aut(left, right, false));
					})
				},
				{
					this.arh.f.a,
					new Sa.h(this.arh.f, new Sa.g(this.asx))
				},
				{
					this.arh.ja.a,
					new Sa.h(this.arh.ja, delegate(I instruction)
					{
						throw new NotSupportedException(af.S.A.bme(-516173308));
					})
				},
				{
					this.arh.vc.a,
					new Sa.h(this.arh.vc, delegate(I instruction)
					{
						throw new NotSupportedException(af.S.A.bme(-516173427));
					})
				},
				{
					this.arh.Ha.a,
					new Sa.h(this.arh.Ha, new Sa.g(this.awz))
				},
				{
					this.arh.fa.a,
					new Sa.h(this.arh.fa, new Sa.g(this.bdg))
				},
				{
					this.arh.v.a,
					new Sa.h(this.arh.v, new Sa.g(this.arv))
				},
				{
					this.arh.Lc.a,
					new Sa.h(this.arh.Lc, new Sa.g(this.auc))
				},
				{
					this.arh.zb.a,
					new Sa.h(this.arh.zb, delegate(I instruction)
					{
						U u = (U)instruction;
						ea reference = new ea();
						// Pushes an `ea` that holds the slot object itself rather than a copy of
						// its value. Later writes through the `ea` therefore reach `aqb[u.a]`.
						reference.a = this.aqb[(int)u.a];
						this.ayx(reference);
					})
				},
				{
					this.arh.nc.a,
					new Sa.h(this.arh.nc, new Sa.g(this.aur))
				},
				{
					this.arh.ka.a,
					new Sa.h(this.arh.ka, new Sa.g(this.axi))
				},
				{
					this.arh.s.a,
					new Sa.h(this.arh.s, new Sa.g(this.awp))
				},
				{
					this.arh.Ja.a,
					new Sa.h(this.arh.Ja, new Sa.g(this.ars))
				},
				{
					this.arh.M.a,
					new Sa.h(this.arh.M, new Sa.g(this.aso))
				},
				{
					this.arh.Zc.a,
					new Sa.h(this.arh.Zc, delegate(I instruction)
					{
						this.axx(typeof(double));
					})
				},
				{
					this.arh.Ua.a,
					new Sa.h(this.arh.Ua, delegate(I instruction)
					{
						this.axx(Ca.a);
					})
				},
				{
					this.arh.Nb.a,
					new Sa.h(this.arh.Nb, delegate(I instruction)
					{
						I right = this.bbw();
						// `right` is popped first, so the inline `bbw` call in the argument list
						// yields the left operand.
						bool flag = this.asa(this.bbw(), right);
						if (flag)
						{
							uint target = ((V)instruction).a;
							this.awh(target);
						}
					})
				},
				{
					this.arh.Ic.a,
					new Sa.h(this.arh.Ic, delegate(I instruction)
					{
						// Uses a fixed index of 3. The `Xa` and `Db` handlers use fixed indices 1
						// and 2, and the `Kc` handler passes the index carried in its `U` operand.
						this.aww(3);
					})
				},
				{
					this.arh.va.a,
					new Sa.h(this.arh.va, delegate(I instruction)
					{
						// Same checked narrowing as the byte case. For uint, the int source is
						// reinterpreted as unsigned, so no int value overflows.
						I value = this.bbw();
						int kind = value.b;
						uint result;
						switch (kind)
						{
						case 17:
							// Unchecked, so -1 becomes 4294967295 and every int value passes.
							result = unchecked((uint)((R)value).a);
							break;
						case 23:
							// A `ulong` above 4294967295 throws `OverflowException`.
							result = checked((uint)(ulong)((S)value).a);
							break;
						case 16:
							result = checked((uint)Convert.ToUInt64(((M)value).a));
							break;
						case 1:
							result = checked((uint)((N)value).a);
							break;
						default:
							throw new InvalidOperationException();
						}
						R r = new R();
						// In the default unchecked context, the cast keeps the 32-bit pattern, so
						// 4294967295 is stored as -1 and the unsigned value survives the trip
						// through the int field.
						r.a = (int)result;
						this.ayx(r);
					})
				},
				{
					this.arh.Ob.a,
					new Sa.h(this.arh.Ob, delegate(I instruction)
					{
						// Four opcodes (`Ob`, `Fb`, `ua` and `rb`) all call `bao` and ignore their
						// instruction.
						this.bao();
					})
				},
				{
					this.arh.sa.a,
					new Sa.h(this.arh.sa, delegate(I instruction)
					{
						// This and the float and `Sa.aqw` handlers differ only in the `Type`
						// passed to `atq`.
						this.atq(typeof(int));
					})
				},
				{
					this.arh.ed.a,
					new Sa.h(this.arh.ed, new Sa.g(this.axf))
				},
				{
					this.arh.bb.a,
					new Sa.h(this.arh.bb, new Sa.g(this.bcn))
				},
				{
					this.arh.jb.a,
					new Sa.h(this.arh.jb, new Sa.g(this.avn))
				},
				{
					this.arh.hc.a,
					new Sa.h(this.arh.hc, delegate(I instruction)
					{
						// Same scheme as the byte case, but the limit is 127. For kind 17, the int
						// is reinterpreted as uint first, so 100 passes, while 200 or any negative
						// int throws `OverflowException`.
						I value = this.bbw();
						int kind = value.b;
						sbyte result;
						switch (kind)
						{
						case 17:
							result = checked((sbyte)(uint)((R)value).a);
							break;
						case 23:
							result = checked((sbyte)(ulong)((S)value).a);
							break;
						case 16:
							result = checked((sbyte)Convert.ToUInt64(((M)value).a));
							break;
						case 1:
							result = checked((sbyte)((N)value).a);
							break;
						default:
							throw new InvalidOperationException();
						}
						R r = new R();
						// The sbyte is sign-extended into the int field of the pushed `R`.
						r.a = result;
						this.ayx(r);
					})
				},
				{
					this.arh.ib.a,
					new Sa.h(this.arh.ib, delegate(I instruction)
					{
						// Decides "zero" separately for each value kind: numeric zero for `R` and
						// `S`, a zero pointer for `Y` and `Z`, a null handle for `ca`, false after
						// `Convert.ToBoolean` for `M`, and for any other kind a null `a` on the
						// base value.
						I value = this.bbw();
						bool isZero = false;
						switch (value.b)
						{
						case 17:
							isZero = (((R)value).a == 0);
							break;
						case 23:
							isZero = (((S)value).a == 0L);
							break;
						case 21:
							isZero = (((Y)value).a == IntPtr.Zero);
							break;
						case 9:
							isZero = (((Z)value).a == UIntPtr.Zero);
							break;
						case 14:
							isZero = (((ca)value).a == null);
							break;
						case 16:
							// `Convert.ToBoolean` treats any nonzero number as true, so an `M`
							// holding 0.5 counts as nonzero and does not branch.
							isZero = !Convert.ToBoolean(((M)value).a);
							break;
						default:
							isZero = (value.a == null);
							break;
						}
						// The `Cb` handler uses exactly the inverse of this test per kind, so any
						// new kind should be added to both handlers.
						if (isZero)
						{
							uint target = ((V)instruction).a;
							this.awh(target);
						}
					})
				},
				{
					this.arh.qc.a,
					new Sa.h(this.arh.qc, new Sa.g(this.bdh))
				},
				{
					this.arh.c.a,
					new Sa.h(this.arh.c, new Sa.g(this.aze))
				},
				{
					this.arh.Qa.a,
					new Sa.h(this.arh.Qa, delegate(I instruction)
					{
						// The operand packs two flags above a 30-bit token. For example,
						// -1073741819 (bits 0xC0000005) sets both flags and leaves token 5.
						int token = ((R)instruction).a;
						bool flag = (token & int.MinValue) != 0;
						bool flag2 = (token & 1073741824) != 0;
						// Clears the two flag bits so that only the low 30 bits reach `auv` or
						// `aua`.
						token &= 1073741823;
						if (flag)
						{
							this.auv(token, null, null, flag2);
						}
						else
						{
							// Without the high bit, the token is resolved through `aua`, and its
							// `c` entry must be a `v`. Otherwise the cast throws
							// `InvalidCastException`.
							v method = (v)this.aua(token).c;
							this.ayn(method);
						}
					})
				},
				{
					this.arh.Pb.a,
					new Sa.h(this.arh.Pb, delegate(I instruction)
					{
						P p = (P)instruction;
						// Reads slot `P.a` of `aqb` through its `STEM`-suffixed method and pushes
						// the result.
						this.ayx(this.aqb[(int)p.a].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D());
					})
				},
				{
					this.arh.aa.a,
					new Sa.h(this.arh.aa, new Sa.g(this.ays))
				},
				{
					this.arh.ma.a,
					new Sa.h(this.arh.ma, new Sa.g(this.azl))
				},
				{
					this.arh.Z.a,
					new Sa.h(this.arh.Z, new Sa.g(this.axq))
				},
				{
					this.arh.xc.a,
					new Sa.h(this.arh.xc, new Sa.g(this.awo))
				},
				{
					this.arh.X.a,
					new Sa.h(this.arh.X, new Sa.g(this.bdu))
				},
				{
					this.arh.qa.a,
					new Sa.h(this.arh.qa, new Sa.g(this.azf))
				},
				{
					this.arh.D.a,
					new Sa.h(this.arh.D, new Sa.g(this.asn))
				},
				{
					this.arh.Rc.a,
					new Sa.h(this.arh.Rc, new Sa.g(this.awt))
				},
				{
					this.arh.ob.a,
					new Sa.h(this.arh.ob, new Sa.g(this.avt))
				},
				{
					this.arh.C.a,
					new Sa.h(this.arh.C, new Sa.g(this.avd))
				},
				{
					this.arh.P.a,
					new Sa.h(this.arh.P, new Sa.g(this.bcq))
				},
				{
					this.arh.W.a,
					new Sa.h(this.arh.W, delegate(I instruction)
					{
						int token = ((R)instruction).a;
						// `C.a` equal to 0 selects the `awb` path using `C.b`. Otherwise, the kind
						// in `c.c.a` decides which reflection handle to load.
						C c = this.aua(token);
						object handle;
						if (c.a == 0)
						{
							handle = this.awb(c.b);
						}
						else
						{
							switch (c.c.a)
							{
							case 1:
								// Kinds 1, 3 and 4 resolve the same token as a type, method or
								// field and take its runtime handle. Any other kind throws
								// `InvalidOperationException`.
								handle = this.ase(token, true).TypeHandle;
								break;
							case 3:
								handle = this.bbc(token).MethodHandle;
								break;
							case 4:
								handle = this.asw(token).FieldHandle;
								break;
							default:
								throw new InvalidOperationException();
							}
						}
						// The handle is boxed into a `ca`, the kind that the zero and nonzero
						// branch handlers test against null.
						ca result = new ca();
						result.a = handle;
						this.ayx(result);
					})
				},
				{
					this.arh.ac.a,
					new Sa.h(this.arh.ac, new Sa.g(this.azo))
				},
				{
					this.arh.ab.a,
					new Sa.h(this.arh.ab, new Sa.g(this.bcw))
				},
				{
					this.arh.Jb.a,
					new Sa.h(this.arh.Jb, new Sa.g(this.awd))
				},
				{
					this.arh.x.a,
					new Sa.h(this.arh.x, new Sa.g(this.bau))
				},
				{
					this.arh.Ec.a,
					new Sa.h(this.arh.Ec, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						// `ash` receives the operands in left, right order followed by two fixed
						// flags, true and false.
						this.ayx(this.ash(left, right, true, false));
					})
				},
				{
					this.arh.I.a,
					new Sa.h(this.arh.I, new Sa.g(this.azz))
				},
				{
					this.arh.u.a,
					new Sa.h(this.arh.u, new Sa.g(this.azk))
				},
				{
					this.arh.Fb.a,
					new Sa.h(this.arh.Fb, delegate(I instruction)
					{
						this.bao();
					})
				},
				{
					this.arh.Ra.a,
					new Sa.h(this.arh.Ra, delegate(I instruction)
					{
						this.atq(typeof(float));
					})
				},
				{
					this.arh.ra.a,
					new Sa.h(this.arh.ra, new Sa.g(this.awn))
				},
				{
					this.arh.gc.a,
					new Sa.h(this.arh.gc, new Sa.g(this.aul))
				},
				{
					this.arh.i.a,
					new Sa.h(this.arh.i, new Sa.g(this.awj))
				},
				{
					this.arh.Zb.a,
					new Sa.h(this.arh.Zb, delegate(I instruction)
					{
						// The popped value must be an `X`. Its `MethodBase` goes to `bck` with
						// false.
						MethodBase methodBase = ((X)this.bbw()).a;
						this.bck(methodBase, false);
					})
				},
				{
					this.arh.k.a,
					new Sa.h(this.arh.k, delegate(I instruction)
					{
						this.bcm();
					})
				},
				{
					this.arh.Sc.a,
					new Sa.h(this.arh.Sc, delegate(I instruction)
					{
						this.avr(true);
					})
				},
				{
					this.arh.Vb.a,
					new Sa.h(this.arh.Vb, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						R r = new R();
						r.a = (this.asa(left, right) ? 1 : 0);
						this.ayx(r);
					})
				},
				{
					this.arh.Ta.a,
					new Sa.h(this.arh.Ta, delegate(I instruction)
					{
						int token = ((R)instruction).a;
						FieldInfo fieldInfo = this.asw(token);
						I value = this.bbw();
						// If the popped value is a `da` reference, `ava` replaces it with the
						// value it refers to before the field is read.
						da reference = value as da;
						if (reference != null)
						{
							value = this.ava(reference);
						}
						object target = value.a;
						if (target == null)
						{
							// A null target is rejected explicitly. Passing null to `GetValue` for
							// an instance field would throw `TargetException` instead of
							// `NullReferenceException`.
							throw new NullReferenceException();
						}
						// The value read is wrapped with the declared field type, as in the
						// static-field handler.
						this.ayx(aa.dRAtXWI2XU3kkOd2eDe28x(fieldInfo.GetValue(target), fieldInfo.FieldType));
					})
				},
				{
					this.arh.j.a,
					new Sa.h(this.arh.j, delegate(I instruction)
					{
						this.asl(true);
					})
				},
				{
					this.arh.bc.a,
					new Sa.h(this.arh.bc, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						// This is the mirror of the `Xc` handler: kind 1 uses `avj` and other
						// kinds use `arq`.
						bool flag = (left.b == 1) ? (!this.avj(left, right)) : (!this.arq(left, right));
						if (flag)
						{
							uint target = ((V)instruction).a;
							this.awh(target);
						}
					})
				},
				{
					this.arh.Tc.a,
					new Sa.h(this.arh.Tc, new Sa.g(this.baa))
				},
				{
					this.arh.sb.a,
					new Sa.h(this.arh.sb, new Sa.g(this.aud))
				},
				{
					this.arh.bd.a,
					new Sa.h(this.arh.bd, new Sa.g(this.bdb))
				},
				{
					this.arh.oa.a,
					new Sa.h(this.arh.oa, new Sa.g(this.bbj))
				},
				{
					this.arh.t.a,
					new Sa.h(this.arh.t, new Sa.g(this.asq))
				},
				{
					this.arh.Ea.a,
					new Sa.h(this.arh.Ea, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						// `bcl` takes the left and right operands and a false flag.
						this.ayx(this.bcl(left, right, false));
					})
				},
				{
					this.arh.pc.a,
					new Sa.h(this.arh.pc, new Sa.g(this.avq))
				},
				{
					this.arh.q.a,
					new Sa.h(this.arh.q, new Sa.g(this.bbf))
				},
				{
					this.arh.na.a,
					new Sa.h(this.arh.na, new Sa.g(this.aws))
				},
				{
					this.arh.fb.a,
					new Sa.h(this.arh.fb, new Sa.g(this.axb))
				},
				{
					this.arh.Uc.a,
					new Sa.h(this.arh.Uc, new Sa.g(this.aye))
				},
				{
					this.arh.Cb.a,
					new Sa.h(this.arh.Cb, delegate(I instruction)
					{
						I value = this.bbw();
						bool flag = false;
						switch (value.b)
						{
						case 17:
							flag = (((R)value).a != 0);
							break;
						case 23:
							flag = (((S)value).a != 0L);
							break;
						case 21:
							flag = (((Y)value).a != IntPtr.Zero);
							break;
						case 9:
							flag = (((Z)value).a != UIntPtr.Zero);
							break;
						case 16:
							flag = Convert.ToBoolean(((M)value).a);
							break;
						case 14:
							flag = (((ca)value).a != null);
							break;
						default:
							flag = (value.a != null);
							break;
						}
						if (flag)
						{
							uint target = ((V)instruction).a;
							this.awh(target);
						}
					})
				},
				{
					this.arh.m.a,
					new Sa.h(this.arh.m, new Sa.g(this.bas))
				},
				{
					this.arh.fc.a,
					new Sa.h(this.arh.fc, new Sa.g(this.ban))
				},
				{
					this.arh.tb.a,
					new Sa.h(this.arh.tb, new Sa.g(this.bbb))
				},
				{
					this.arh.bhw.a,
					new Sa.h(this.arh.bhw, delegate(I instruction)
					{
						// Reads the fixed slot `arc[2]`. The `Bb` handler reads any `arc` slot by
						// its `U` index.
						this.ayx(this.arc[2].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D());
					})
				},
				{
					this.arh.Y.a,
					new Sa.h(this.arh.Y, new Sa.g(this.axk))
				},
				{
					this.arh.Qc.a,
					new Sa.h(this.arh.Qc, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						this.ayx(this.bbq(left, right));
					})
				},
				{
					this.arh.F.a,
					new Sa.h(this.arh.F, new Sa.g(this.bcu))
				},
				{
					this.arh.wc.a,
					new Sa.h(this.arh.wc, new Sa.g(this.bap))
				},
				{
					this.arh.oc.a,
					new Sa.h(this.arh.oc, delegate(I instruction)
					{
						int token = ((R)instruction).a;
						// Handles a static call. The token resolves to a method, and its parameter
						// list fixes how many values are popped.
						MethodBase methodBase = this.bbc(token);
						Type declaringType = methodBase.DeclaringType;
						ParameterInfo[] parameters = methodBase.GetParameters();
						int count = parameters.Length;
						object[] arguments = new object[count];
						Dictionary<int, da> references = new Dictionary<int, da>();
						// Pops arguments from the last parameter to the first, matching stack
						// order. With three parameters, the first value popped fills
						// `arguments[2]`.
						for (int index = count - 1; index >= 0; index--)
						{
							I value = this.bbw();
							da reference = value as da;
							if (reference != null)
							{
								// Remembers each `da` argument by its position so that by-ref
								// results can be written back after the call. Indices are unique
								// because each loop pass has its own index.
								references.Add(index, reference);
								value = this.ava(reference);
							}
							if (value.c != null)
							{
								// A value with a non-null `c` is first converted through a wrapper
								// of that type, then through a wrapper of the parameter's declared
								// type.
								value = aa.dRAtXWI2XU3kkOd2eDe28x(null, value.c).x45xhvq74czv4wgycuxkwm4a4d237krwjtu38sNrTxmZN4N(value);
							}
							I converted = aa.dRAtXWI2XU3kkOd2eDe28x(null, parameters[index].ParameterType).x45xhvq74czv4wgycuxkwm4a4d237krwjtu38sNrTxmZN4N(value);
							arguments[index] = converted.a;
						}
						object result;
						try
						{
							// The receiver is null, so only static methods can succeed through
							// this path.
							result = this.atn(methodBase, null, arguments, false);
						}
						catch (TargetInvocationException ex)
						{
							// Reflection wraps exceptions thrown by the callee. The inner
							// exception, if any, goes to `avg`, and nothing is pushed or written
							// back.
							Exception inner = ex.InnerException ?? ex;
							this.avg(inner);
							return;
						}
						// Reflection updates the arguments array for by-ref parameters. Each
						// recorded `da` receives the new value at its index through `avc`.
						foreach (KeyValuePair<int, da> keyValuePair in references)
						{
							this.avc(keyValuePair.Value, aa.dRAtXWI2XU3kkOd2eDe28x(arguments[keyValuePair.Key], null));
						}
						// The result is wrapped with the method's declaring type as its type
						// argument before being pushed.
						this.ayx(aa.dRAtXWI2XU3kkOd2eDe28x(result, declaringType));
					})
				},
				{
					this.arh.Ia.a,
					new Sa.h(this.arh.Ia, delegate(I instruction)
					{
						// The `Ia` and `A` handlers share `bak` and differ only in the flag (false
						// here, true there).
						this.bak(false);
					})
				},
				{
					this.arh.Jc.a,
					new Sa.h(this.arh.Jc, new Sa.g(this.avi))
				},
				{
					this.arh.jc.a,
					new Sa.h(this.arh.jc, delegate(I instruction)
					{
						throw new NotSupportedException(af.S.A.bme(-516170199));
					})
				},
				{
					this.arh.Oa.a,
					new Sa.h(this.arh.Oa, new Sa.g(this.auf))
				},
				{
					this.arh.U.a,
					new Sa.h(this.arh.U, new Sa.g(this.avf))
				},
				{
					this.arh.Ba.a,
					new Sa.h(this.arh.Ba, new Sa.g(this.aus))
				},
				{
					this.arh.O.a,
					new Sa.h(this.arh.O, new Sa.g(this.bdk))
				},
				{
					this.arh.ya.a,
					new Sa.h(this.arh.ya, new Sa.g(this.bci))
				},
				{
					this.arh.d.a,
					new Sa.h(this.arh.d, new Sa.g(this.bat))
				},
				{
					this.arh.lb.a,
					new Sa.h(this.arh.lb, new Sa.g(this.asc))
				},
				{
					this.arh.L.a,
					new Sa.h(this.arh.L, new Sa.g(this.atz))
				},
				{
					this.arh.uc.a,
					new Sa.h(this.arh.uc, new Sa.g(this.atl))
				},
				{
					this.arh.ba.a,
					new Sa.h(this.arh.ba, new Sa.g(this.ayz))
				},
				{
					this.arh.Wb.a,
					new Sa.h(this.arh.Wb, new Sa.g(this.bcj))
				},
				{
					this.arh.Bb.a,
					new Sa.h(this.arh.Bb, delegate(I instruction)
					{
						U u = (U)instruction;
						// `U.a` indexes `arc`, and the slot's `STEM`-suffixed method supplies the
						// pushed value.
						this.ayx(this.arc[(int)u.a].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D());
					})
				},
				{
					this.arh.ga.a,
					new Sa.h(this.arh.ga, new Sa.g(this.aup))
				},
				{
					this.arh.Fc.a,
					new Sa.h(this.arh.Fc, new Sa.g(this.atd))
				},
				{
					this.arh.Rb.a,
					new Sa.h(this.arh.Rb, new Sa.g(this.atf))
				},
				{
					this.arh.Fa.a,
					new Sa.h(this.arh.Fa, new Sa.g(this.auz))
				},
				{
					this.arh.La.a,
					new Sa.h(this.arh.La, new Sa.g(this.aza))
				},
				{
					this.arh.yb.a,
					new Sa.h(this.arh.yb, new Sa.g(this.ayb))
				},
				{
					this.arh.ca.a,
					new Sa.h(this.arh.ca, new Sa.g(this.asb))
				},
				{
					this.arh.ad.a,
					new Sa.h(this.arh.ad, new Sa.g(this.awc))
				},
				{
					this.arh.Qb.a,
					new Sa.h(this.arh.Qb, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						R r = new R();
						// Pushes 1 when `arq` holds for left and right, otherwise 0.
						r.a = (this.arq(left, right) ? 1 : 0);
						this.ayx(r);
					})
				},
				{
					this.arh.nb.a,
					new Sa.h(this.arh.nb, new Sa.g(this.bdf))
				},
				{
					this.arh.ha.a,
					new Sa.h(this.arh.ha, delegate(I instruction)
					{
						this.atq(Sa.aqw);
					})
				},
				{
					this.arh.Xa.a,
					new Sa.h(this.arh.Xa, delegate(I instruction)
					{
						this.aww(1);
					})
				},
				{
					this.arh.ta.a,
					new Sa.h(this.arh.ta, new Sa.g(this.bdx))
				},
				{
					this.arh.Da.a,
					new Sa.h(this.arh.Da, new Sa.g(this.ayq))
				},
				{
					this.arh.gb.a,
					new Sa.h(this.arh.gb, new Sa.g(this.ath))
				},
				{
					this.arh.hb.a,
					new Sa.h(this.arh.hb, delegate(I instruction)
					{
						// Reads the fixed slot `aqb[1]`.
						this.ayx(this.aqb[1].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D());
					})
				},
				{
					this.arh.ua.a,
					new Sa.h(this.arh.ua, delegate(I instruction)
					{
						this.bao();
					})
				},
				{
					this.arh.V.a,
					new Sa.h(this.arh.V, delegate(I instruction)
					{
						I right = this.bbw();
						// The inline `bbw` yields the left operand, because `right` was popped
						// first. The branch is taken when `bcc` is false.
						bool flag = !this.bcc(this.bbw(), right);
						if (flag)
						{
							uint target = ((V)instruction).a;
							this.awh(target);
						}
					})
				},
				{
					this.arh.Kc.a,
					new Sa.h(this.arh.Kc, delegate(I instruction)
					{
						U u = (U)instruction;
						// `aww` takes the index carried by the instruction's `U` operand, where
						// the `Ic`, `Xa` and `Db` handlers use fixed indices.
						this.aww(u.a);
					})
				},
				{
					this.arh.B.a,
					new Sa.h(this.arh.B, new Sa.g(this.atx))
				},
				{
					this.arh.cc.a,
					new Sa.h(this.arh.cc, new Sa.g(this.bcz))
				},
				{
					this.arh.Mc.a,
					new Sa.h(this.arh.Mc, new Sa.g(this.ayo))
				},
				{
					this.arh.vb.a,
					new Sa.h(this.arh.vb, new Sa.g(this.bbu))
				},
				{
					this.arh.xb.a,
					new Sa.h(this.arh.xb, delegate(I instruction)
					{
						I value = this.bbw();
						// The popped value is passed through `bcv`, and whatever it returns is
						// pushed.
						this.ayx(this.bcv(value));
					})
				},
				{
					this.arh.Ub.a,
					new Sa.h(this.arh.Ub, new Sa.g(this.bca))
				},
				{
					this.arh.bhu.a,
					new Sa.h(this.arh.bhu, new Sa.g(this.bad))
				},
				{
					this.arh.A.a,
					new Sa.h(this.arh.A, delegate(I instruction)
					{
						this.bak(true);
					})
				},
				{
					this.arh.Q.a,
					new Sa.h(this.arh.Q, new Sa.g(this.att))
				},
				{
					this.arh.H.a,
					new Sa.h(this.arh.H, new Sa.g(this.axg))
				},
				{
					this.arh.Db.a,
					new Sa.h(this.arh.Db, delegate(I instruction)
					{
						this.aww(2);
					})
				},
				{
					this.arh.Gb.a,
					new Sa.h(this.arh.Gb, delegate(I instruction)
					{
						P p = (P)instruction;
						// Unlike the `zb` handler, which pushes the slot object, this pushes an
						// `ia` holding only the slot index `P.a`.
						ia local = new ia();
						local.a = p.a;
						this.ayx(local);
					})
				},
				{
					this.arh.db.a,
					new Sa.h(this.arh.db, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						// `auo` and, in the next handler, `asy` each combine left and right and
						// push the returned value.
						this.ayx(this.auo(left, right));
					})
				},
				{
					this.arh.Hb.a,
					new Sa.h(this.arh.Hb, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						this.ayx(this.asy(left, right));
					})
				},
				{
					this.arh.Oc.a,
					new Sa.h(this.arh.Oc, new Sa.g(this.aro))
				},
				{
					this.arh.Sa.a,
					new Sa.h(this.arh.Sa, delegate(I instruction)
					{
						I right = this.bbw();
						I left = this.bbw();
						R r = new R();
						// Pushes 1 when `ayp` holds for left and right, otherwise 0.
						r.a = (this.ayp(left, right) ? 1 : 0);
						this.ayx(r);
					})
				},
				{
					this.arh.Hc.a,
					new Sa.h(this.arh.Hc, new Sa.g(this.avp))
				},
				{
					this.arh.Yc.a,
					new Sa.h(this.arh.Yc, new Sa.g(this.avw))
				},
				{
					this.arh.Cc.a,
					new Sa.h(this.arh.Cc, new Sa.g(this.bcp))
				},
				{
					this.arh.bhx.a,
					new Sa.h(this.arh.bhx, new Sa.g(this.bcd))
				},
				{
					this.arh.cb.a,
					new Sa.h(this.arh.cb, delegate(I instruction)
					{
						int token = ((R)instruction).a;
						Type type = this.ase(token, true);
						I value = this.bbw();
						// `avm` decides whether the value fits the resolved type. On success, the
						// same value object is pushed back unchanged; on failure,
						// `InvalidCastException` is thrown.
						bool flag = this.avm(value, type);
						if (flag)
						{
							this.ayx(value);
						}
						else
						{
							throw new InvalidCastException();
						}
					})
				},
				{
					this.arh.z.a,
					new Sa.h(this.arh.z, delegate(I instruction)
					{
						// Calls `bbs` with false.
						this.bbs(false);
					})
				},
				{
					this.arh.wb.a,
					new Sa.h(this.arh.wb, new Sa.g(this.asj))
				},
				{
					this.arh.pb.a,
					new Sa.h(this.arh.pb, delegate(I instruction)
					{
						// The popped value must be an `R`, or the cast throws. Only a nonzero int
						// triggers the extra step; `bcm` runs in both cases.
						bool flag = ((R)this.bbw()).a != 0;
						if (flag)
						{
							// Adds an `Sa.d`, built from `aqz.a.e` cast to uint together with
							// `ard`, to `aqo`, then clears `aqp`. These two steps run in this
							// order before `bcm`.
							this.aqo.Q2ePTATryTTnT2jc4U0F(new Sa.d((uint)this.aqz.a.e, this.ard));
							this.aqp = false;
						}
						this.bcm();
					})
				},
				{
					this.arh.G.a,
					new Sa.h(this.arh.G, new Sa.g(this.azj))
				},
				{
					this.arh.Ac.a,
					new Sa.h(this.arh.Ac, new Sa.g(this.bct))
				},
				{
					this.arh.Sb.a,
					new Sa.h(this.arh.Sb, new Sa.g(this.axr))
				},
				{
					this.arh.N.a,
					new Sa.h(this.arh.N, new Sa.g(this.bac))
				},
				{
					this.arh.Vc.a,
					new Sa.h(this.arh.Vc, new Sa.g(this.axh))
				},
				{
					this.arh.rb.a,
					new Sa.h(this.arh.rb, delegate(I instruction)
					{
						this.bao();
					})
				},
				{
					this.arh.ia.a,
					new Sa.h(this.arh.ia, delegate(I instruction)
					{
						R r = new R();
						r.a = 2;
						this.ayx(r);
					})
				},
				{
					this.arh.E.a,
					new Sa.h(this.arh.E, new Sa.g(this.atw))
				},
				{
					this.arh.Ab.a,
					new Sa.h(this.arh.Ab, new Sa.g(this.azr))
				},
				{
					this.arh.Nc.a,
					new Sa.h(this.arh.Nc, delegate(I instruction)
					{
						// Calls `axx` with `Sa.aqw`, the same type passed to `atq` in the `ha`
						// handler.
						this.axx(Sa.aqw);
					})
				},
				{
					this.arh.Ka.a,
					new Sa.h(this.arh.Ka, new Sa.g(this.azw))
				},
				{
					this.arh.e.a,
					new Sa.h(this.arh.e, new Sa.g(this.ayi))
				},
				{
					this.arh.Ca.a,
					new Sa.h(this.arh.Ca, new Sa.g(this.avh))
				},
				{
					this.arh.l.a,
					new Sa.h(this.arh.l, new Sa.g(this.ave))
				},
				{
					this.arh.yc.a,
					new Sa.h(this.arh.yc, new Sa.g(this.bae))
				},
				{
					this.arh.zc.a,
					new Sa.h(this.arh.zc, new Sa.g(this.ark))
				},
				{
					this.arh.Lb.a,
					new Sa.h(this.arh.Lb, new Sa.g(this.azb))
				}
			};
		}

		/// <summary>
		/// Reports whether any parameter is passed by reference. It returns at the first by-ref
		/// parameter, and returns false for a method with no parameters.
		/// </summary>
		private static bool arm(MethodBase q)
		{
			foreach (ParameterInfo parameterInfo in q.GetParameters())
			{
				bool isByRef = parameterInfo.ParameterType.IsByRef;
				if (isByRef)
				{
					return true;
				}
			}
			return false;
		}

		private static byte[] arn(Fa q)
		{
			// The length comes from the first call and sizes the buffer. A negative length makes
			// the array allocation throw `OverflowException`, and zero yields an empty array.
			int num = q.uaEe2v5uKqsBnsZ();
			byte[] array = new byte[num];
			// Asks `q` to fill the whole buffer, from offset 0 for `num` bytes.
			q.NoK28M55yuRRpUsyOVORvpu(array, 0, num);
			return array;
		}

		/// <summary>
		/// Registered as the `Oc` handler. It ignores its instruction and calls `bar` with true.
		/// </summary>
		private void aro(I q)
		{
			this.bar(true);
		}
	}
}
