/*
 * Implements the instruction handlers of a stack-based interpreter. Most handlers take their
 * inputs through bbw, compute a value, and push the result through ayx. Branches read their target
 * from a V operand and jump through awh. Each stack value carries a numeric tag in field b, and
 * that tag decides which wrapper it is cast to (R holds an int, S a long, M an enum object, N the
 * floating operand) before the arithmetic runs. The file also decodes instruction operands from a
 * reader (baq), intercepts some reflective calls (azy), takes a lock around listed Interlocked
 * calls (bba), and can reject calls between methods whose flags differ (bbe).
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Diagnostics;

namespace ae.a
{
    sealed internal partial class Sa
    {
        /// <summary>
        /// Looks the key up in aqj while holding the monitor on aqj, so this read never overlaps
        /// other code that locks the same object. When the key is absent, TryGetValue leaves entry
        /// at the default value of Sa.e, and that default is returned.
        /// </summary>
        private Sa.e azt(Sa.k key)
        {
            // The lock object is read once into a local, so the same reference is passed to both
            // Monitor.Enter and Monitor.Exit.
            var syncRoot = aqj;
            Monitor.Enter (syncRoot);

            Sa.e entry;
            try
            {
                aqj.TryGetValue(key, out entry);
            }
            finally
            {
                // Releasing the lock in finally means an exception thrown by TryGetValue cannot
                // leave the monitor held.
                Monitor.Exit (syncRoot);
            }

            return entry;
        }

        /// <summary>
        /// The operand is ignored, and the work is passed to bdv.
        /// </summary>
        private void azu(I operand)
        {
            bdv ();
        }

        /// <summary>
        /// Pops right first, then left, because the right operand was pushed last. The branch is
        /// taken when the comparison helper returns false: arq handles left values tagged 1, and
        /// avj handles every other tag.
        /// </summary>
        private void azv(I operand)
        {
            var right = this.bbw();
            var left = this.bbw();

            bool shouldJump;
            if (left.b == 1)
                shouldJump = !this.arq(left, right);

            else
                shouldJump = !this.avj(left, right);

            if (shouldJump)
            {
                var target = ((V)operand).a;
                this.awh(target);
                return;
            }

            return;
        }

        /// <summary>
        /// Jump-table dispatch. The popped index is turned into a uint from an int (tag 17), a long
        /// (tag 23) or an enum (tag 16). Any other tag throws.
        /// </summary>
        private void azw(I operand)
        {
            var value = this.bbw();
            uint index;

            switch (value.b)
            {
                case 17:
                    index = (uint)((R)value).a;
                    break;

                case 23:
                    index = (uint)((S)value).a;
                    break;

                case 16:
                    index = (uint)Convert.ToInt64(value.a);
                    break;

                default:
                    throw new InvalidOperationException();
            }

            // The operand is the J that baq builds for kind 6, and its R[] holds one jump target
            // per case.
            var targets = (R[])((J)operand).a;

            // Widening the uint through ulong keeps it non-negative. An int index of -1 becomes
            // 4294967295, which exceeds every array length, so execution falls through to the next
            // instruction instead of indexing out of range.
            if ((long)(ulong)index < (long)targets.Length)
            {
                var target = (uint)targets[(int)index].a;
                this.awh(target);
                return;
            }

            return;
        }

        /// <summary>
        /// Passes Int32 as the type argument to axx.
        /// </summary>
        private void azx(I operand)
        {
            this.axx(typeof(Int32));
        }

        /// <summary>
        /// Returns true when it has produced result itself, and false when the caller should invoke
        /// the method normally. Methods without a declaring type are never handled. The aqc and arb
        /// branches search the field arg, not the arguments parameter.
        /// </summary>
        private bool azy(MethodBase method, object instance, ref object result, object[] arguments)
        {
            var declaringType = method.DeclaringType;
            if (declaringType == null)
                return false;

            // When Ca reports the declaring type as special, the method name is compared ordinally
            // against four decoded names; one of them is the catch-all branch for every other
            // name.
            var isSpecialType = Ca.hhBDodbCt3sL1yGCLE4xa9BL(declaringType);
            if (isSpecialType)
            {
                var methodName = method.Name;
                string expectedName = af.S.A.bme(-516173579);
                if (string.Equals(methodName, expectedName, StringComparison.Ordinal))
                    result = instance != null;

                else if (string.Equals(methodName, af.S.A.bme(-516173594), StringComparison.Ordinal))
                {
                    // Reading Value on an empty bool? throws InvalidOperationException, so a null
                    // instance ends here with that exception instead of a return value.
                    if (instance == null)
                        return ((bool?)null).Value;

                    result = instance;
                }

                else if (method.Name.Equals(af.S.A.bme(-516173674), StringComparison.Ordinal))
                {
                    // Treats the declaring type as a closed Nullable<T>. A null instance yields a
                    // new default T made by Activator, and a non-null instance is returned as it
                    // is.
                    if (instance == null)
                        result = Activator.CreateInstance(Nullable.GetUnderlyingType(method.DeclaringType));

                    else
                        result = instance;
                }

                else
                {
                    // For any other name, an instance method called on null is handled and yields
                    // null. Static methods, and calls on a non-null instance, fall back to normal
                    // invocation.
                    if (instance == null && !method.IsStatic)
                        result = null;

                    else
                        return false;
                }

                return true;
            }

            // For aqc, one method name returns Ca.e. A second name returns the first Assembly
            // found in arg. Every other name is left to normal invocation.
            if (declaringType == aqc)
            {
                var methodName = method.Name;
                string expectedName = af.S.A.bme(-516173634);
                if (methodName.Equals(expectedName, StringComparison.Ordinal))
                {
                    result = Ca.e;
                    return true;
                }

                if (arg != null)
                {
                    var currentName = method.Name;
                    string assemblyMethodName = af.S.A.bme(-516173477);
                    if (currentName == assemblyMethodName)
                    {
                        Assembly assembly = null;
                        // Elements of arg that are not an Assembly give null from the as cast and
                        // are skipped. If none qualifies, the method returns false.
                        foreach (object argument in arg)
                        {
                            assembly = (argument as Assembly);
                            if (assembly != null)
                            {
                                result = assembly;
                                return true;
                            }
                        }
                    }
                }

                return false;
            }

            // For arb only one method name is handled, and it is always reported as handled. The
            // first MethodBase found in arg is returned.
            if (declaringType == arb)
            {
                var methodName = method.Name;
                string expectedName = af.S.A.bme(-516173502);
                if (methodName != expectedName)
                    return false;

                if (arg != null)
                {
                    foreach (object argument in arg)
                    {
                        MethodBase callingMethod = (argument as MethodBase);
                        if (callingMethod != null)
                        {
                            result = callingMethod;
                            return true;
                        }
                    }
                }

                // With no MethodBase in arg, GetCurrentMethod reports the method that is running
                // it, which is azy itself.
                result = MethodBase.GetCurrentMethod();
                return true;
            }

            // Arrays of rank two or more are handed to aue, together with the same result
            // reference.
            if (declaringType.IsArray && declaringType.GetArrayRank() >= 2)
                return aue(method, instance, ref result, arguments);

            return false;
        }

        /// <summary>
        /// The shift count sits above the value on the stack, so it is popped first. The true
        /// argument selects bav's logical, zero-filling shift.
        /// </summary>
        private void azz(I operand)
        {
            var shift = this.bbw();
            var value = this.bbw();
            var result = this.bav(value, shift, true);
            this.ayx(result);
        }

        /// <summary>
        /// Converts the popped value to IntPtr with overflow checking enabled.
        /// </summary>
        private void baa(I operand)
        {
            this.bbs(true);
        }

        private void bab(I operand)
        {
            this.axx(typeof(UInt16));
        }

        /// <summary>
        /// Passes a null first argument and the branch target from the V operand to awy.
        /// </summary>
        private void bac(I operand)
        {
            var target = ((V)operand).a;
            awy(null, target);
        }

        /// <summary>
        /// This instruction is never executed normally: it always throws NotSupportedException with
        /// a decoded message.
        /// </summary>
        private void bad(I operand)
        {
            throw new NotSupportedException(af.S.A.bme(-516172894));
        }

        /// <summary>
        /// The P operand indexes arc. What gets pushed is the result of calling
        /// x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D on the slot, not the
        /// slot's object itself.
        /// </summary>
        private void bae(I operand)
        {
            var local = (P)operand;
            var value = arc[(int)local.a];
            var copy = value.x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D();
            ayx(copy);
        }

        private void baf(I operand)
        {
            bao();
        }

        /// <summary>
        /// Builds a readable signature from the declaring type's full name, the method name in c,
        /// and the joined full names of the parameter types, with decoded separators placed between
        /// them. A parameter type that ase cannot resolve gives null, and string.Join renders a
        /// null element as an empty string.
        /// </summary>
        private string bag(G method)
        {
            Type declaringType = ase(method.d, false);
            H[] parameters = method.b;
            string[] typeNames = new string[parameters.Length];
            int index;

            for (index = 0; index < parameters.Length; index++)
                typeNames[index] = ase(parameters[index].a, false)?.FullName;

            string joined = string.Join(af.S.A.bme(-516170088), typeNames);
            return declaringType.FullName + af.S.A.bme(-516170093) + method.c + af.S.A.bme(-516170101) + joined + af.S.A.bme(-516170109);
        }

        private void bah(I operand)
        {
            this.axx(aqw);
        }

        /// <summary>
        /// Same as bae, but with the fixed index 2 into arc.
        /// </summary>
        private void bai(I operand)
        {
            var value = arc[2];
            var copy = value.x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D();
            ayx(copy);
        }

        /// <summary>
        /// Pushes the decoded operand itself as the value.
        /// </summary>
        private void baj(I operand)
        {
            this.ayx(operand);
        }

        /// <summary>
        /// Converts the popped value to ulong and pushes its bits as an S long. Unchecked, an int
        /// -1 (tag 17) is sign-extended to 0xFFFFFFFF and then zero-extended to 4294967295.
        /// Checked, the same input throws OverflowException. A result of 2^64-1 is stored as the
        /// long -1.
        /// </summary>
        private void bak(bool checkOverflow)
        {
            var value = this.bbw();
            ulong converted;

            switch (value.b)
            {
                case 17:
                {
                    if (checkOverflow)
                        converted = checked((uint)((R)value).a);

                    else
                        converted = (uint)((R)value).a;

                    break;
                }

                case 23:
                {
                    if (checkOverflow)
                        converted = checked((ulong)((S)value).a);

                    else
                        converted = (ulong)((S)value).a;

                    break;
                }

                case 16:
                {
                    // Both branches call Convert.ToUInt64, which throws OverflowException for a
                    // negative enum value whatever checkOverflow is.
                    if (checkOverflow)
                        converted = Convert.ToUInt64(((M)value).a);

                    else
                        converted = Convert.ToUInt64(((M)value).a);

                    break;
                }

                case 1:
                {
                    if (checkOverflow)
                        converted = checked((ulong)((N)value).a);

                    else
                        converted = (ulong)((N)value).a;

                    break;
                }

                default:
                    throw new InvalidOperationException();
            }

            var result = new S();
            result.a = (long)converted;
            this.ayx(result);
        }

        /// <summary>
        /// Computes the remainder of two S values. In signed mode, -1 % 10 is -1. In unsigned mode,
        /// -1 is read as 18446744073709551615, and the remainder 5 is stored back as a long. A zero
        /// divisor throws DivideByZeroException in both modes.
        /// </summary>
        private static I bal(I left, I right, bool isUnsigned)
        {
            if (!isUnsigned)
            {
                var leftSigned = ((S)left).a;
                var rightSigned = ((S)right).a;
                var signedResult = new S();
                signedResult.a = (leftSigned % rightSigned);
                return signedResult;
            }

            var leftValue = (ulong)((S)left).a;
            var rightValue = (ulong)((S)right).a;
            var result = new S();
            result.a = (long)(leftValue % rightValue);
            return result;
        }

        /// <summary>
        /// Narrows the popped value to ushort and pushes it as a zero-extended R int. Unchecked,
        /// 70000 keeps only its low 16 bits, giving 4464. Checked, it throws. Going through uint
        /// first makes a negative int fail the checked cast instead of wrapping.
        /// </summary>
        private void bam(bool checkOverflow)
        {
            var value = this.bbw();
            ushort converted;

            switch (value.b)
            {
                case 17:
                {
                    if (checkOverflow)
                        converted = checked((ushort)(uint)((R)value).a);

                    else
                        converted = (ushort)((R)value).a;

                    break;
                }

                case 23:
                {
                    if (checkOverflow)
                        converted = checked((ushort)(ulong)((S)value).a);

                    else
                        converted = (ushort)((S)value).a;

                    break;
                }

                case 16:
                {
                    if (checkOverflow)
                        converted = checked((ushort)Convert.ToUInt64(((M)value).a));

                    else
                        converted = unchecked((ushort)Convert.ToUInt64(((M)value).a));

                    break;
                }

                case 1:
                {
                    if (checkOverflow)
                        converted = checked((ushort)((N)value).a);

                    else
                        converted = (ushort)((N)value).a;

                    break;
                }

                default:
                    throw new InvalidOperationException();
            }

            var result = new R();
            result.a = converted;
            this.ayx(result);
        }

        /// <summary>
        /// Duplicates the top of the stack. The popped value goes back first, and the result of
        /// x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D on it is pushed above it.
        /// </summary>
        private void ban(I operand)
        {
            var value = this.bbw();
            var copy = value.x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D();
            this.ayx(value);
            this.ayx(copy);
        }

        /// <summary>
        /// The value to store sits above its target on the stack, so it is popped first. The target
        /// must be a da, or the cast throws InvalidCastException. avc then receives both.
        /// </summary>
        private void bao()
        {
            var value = bbw();
            var target = (da)bbw();
            avc(target, value);
        }

        private void bap(I operand)
        {
            this.aym(aqw);
        }

        /// <summary>
        /// Decodes one instruction operand, and kind picks both the reader call and the wrapper
        /// type. The reader position advances only as far as that kind needs, so the kind must
        /// match what was written. Kind 3 has no operand and returns null. An unknown kind throws
        /// with a decoded message.
        /// </summary>
        private I baq(Fa reader, int kind)
        {
            switch (kind)
            {
                case 3:
                    return null;

                case 11:
                    var tValue = new T();
                    tValue.a = reader.YAv97MJq5u8fU();
                    return tValue;

                case 5:
                case 10:
                    var rValue = new R();
                    rValue.a = reader.uaEe2v5uKqsBnsZ();
                    return rValue;

                case 2:
                    var sValue = new S();
                    sValue.a = reader.aiooZP3CnOeG6dbJOqwta3efJZmiUL();
                    return sValue;

                case 1:
                case 12:
                    var pValue = new P();
                    pValue.a = reader.P3MeHBPGzsdm();
                    return pValue;

                case 7:
                case 9:
                    var uValue = new U();
                    uValue.a = reader.FGLFEMsXbfbOjUmDVii4S();
                    return uValue;

                case 8:
                    var oValue = new O();
                    oValue.a = reader.Qtjeh6ZOm66pPWJROH();
                    return oValue;

                case 0:
                    var nValue = new N();
                    nValue.a = reader.fopeg1wZf5RBOjNiP2Ky3j9ueBjF1();
                    return nValue;

                case 4:
                    var vValue = new V();
                    vValue.a = reader.K0lHdMXGXWym();
                    return vValue;

                case 6:
                {
                    // The switch table is a count followed by that many int targets. A negative
                    // count makes the array allocation throw OverflowException.
                    var count = reader.uaEe2v5uKqsBnsZ();
                    var targets = new R[count];

                    for (var index = 0; index < count; index++)
                    {
                        var array = targets;
                        int position = index;
                        var element = new R();
                        element.a = reader.uaEe2v5uKqsBnsZ();
                        array[position] = element;
                    }
                    var table = new J();
                    table.a = targets;
                    return table;
                }

                default:
                    throw new Exception(af.S.A.bme(-516169782));
            }
        }

        /// <summary>
        /// Narrows to byte, following the same pattern as bam. Unchecked, 300 becomes 44 because
        /// only the low eight bits survive. Checked, 300 throws. The byte is pushed as a
        /// zero-extended R int.
        /// </summary>
        private void bar(bool checkOverflow)
        {
            var value = this.bbw();
            byte converted;

            switch (value.b)
            {
                case 17:
                {
                    if (checkOverflow)
                        converted = checked((byte)(uint)((R)value).a);

                    else
                        converted = (byte)((R)value).a;

                    break;
                }

                case 23:
                {
                    if (checkOverflow)
                        converted = checked((byte)(ulong)((S)value).a);

                    else
                        converted = (byte)((S)value).a;

                    break;
                }

                case 16:
                {
                    if (checkOverflow)
                        converted = checked((byte)Convert.ToUInt64(((M)value).a));

                    else
                        converted = unchecked((byte)Convert.ToUInt64(((M)value).a));

                    break;
                }

                case 1:
                {
                    if (checkOverflow)
                        converted = checked((byte)((N)value).a);

                    else
                        converted = (byte)((N)value).a;

                    break;
                }

                default:
                    throw new InvalidOperationException();
            }

            var result = new R();
            result.a = converted;
            this.ayx(result);
        }

        /// <summary>
        /// Jumps to the V operand's target only when ayp returns true for the popped left and right
        /// values. Otherwise execution continues with the next instruction.
        /// </summary>
        private void bas(I operand)
        {
            var right = this.bbw();
            var left = this.bbw();
            if (this.ayp(left, right))
            {
                var target = ((V)operand).a;
                this.awh(target);
            }

            return;
        }

        /// <summary>
        /// Always a checked conversion to long that treats the source as unsigned. A negative int
        /// or long throws on its cast to uint or ulong, and an enum above long.MaxValue throws when
        /// it is cast to long.
        /// </summary>
        private void bat(I operand)
        {
            var value = this.bbw();
            long converted;

            switch (value.b)
            {
                case 17:
                    converted = checked((uint)((R)value).a);
                    break;

                case 23:
                    converted = checked((long)(ulong)((S)value).a);
                    break;

                case 16:
                    converted = checked((long)Convert.ToUInt64(((M)value).a));
                    break;

                case 1:
                    converted = checked((long)((N)value).a);
                    break;

                default:
                    throw new InvalidOperationException();
            }

            var result = new S();
            result.a = converted;
            this.ayx(result);
        }

        /// <summary>
        /// Pushes the int constant 6. The operand is ignored.
        /// </summary>
        private void bau(I operand)
        {
            var value = new R();
            value.a = 6;
            this.ayx(value);
        }

        /// <summary>
        /// Fields are read in a fixed order (b, a, f, e, d, c). Each read advances the reader, so
        /// this order must match the order in which the entry was written.
        /// </summary>
        static ae.a.j bbm(Fa reader)
        {
            var entry = new ae.a.j();
            entry.b = reader.P3MeHBPGzsdm();
            entry.a = reader.uaEe2v5uKqsBnsZ();
            entry.f = reader.K0lHdMXGXWym();
            entry.e = reader.K0lHdMXGXWym();
            entry.d = reader.K0lHdMXGXWym();
            entry.c = reader.K0lHdMXGXWym();
            return entry;
        }

        /// <summary>
        /// Public entry point that forwards the stream, the string and the argument array, with the
        /// three remaining parameters set to null.
        /// </summary>
        public object g1QcnpWbCsb0m0J(Stream q, string t, object[] x)
        {
            return m06Sy8yJaSsbnjwTTG82ManGu(q, t, x, null, null, null);
        }

        /// <summary>
        /// Right shift. In signed mode the sign bit is copied in, so an int -8 &gt;&gt; 1 gives -4.
        /// In unsigned mode zeros are shifted in, so 0xFFFFFFF8 &gt;&gt; 1 gives 2147483644. C#
        /// masks shift counts to five bits for int and six bits for long, so an int shifted by 33
        /// moves by 1.
        /// </summary>
        private I bav(I value, I shift, bool isUnsigned)
        {
            if (value.b == 17)
            {
                if (shift.b == 17)
                {
                    if (!isUnsigned)
                    {
                        var signedValue = ((R)value).a;
                        var signedCount = ((R)shift).a;
                        var signedResult = new R();
                        signedResult.a = signedValue >> signedCount;
                        return signedResult;
                    }

                    var unsignedValue = ((uint)((R)value).a);
                    var count = ((R)shift).a;
                    var result = new R();
                    result.a = (int)(unsignedValue >> count);
                    return result;
                }

                // An enum shift count is converted to an int R and the shift is retried. A count
                // tagged 23, or any other unlisted count tag, drops through to the throw.
                if (shift.b == 16)
                {
                    var enumShift = new R();
                    enumShift.a = Convert.ToInt32(shift.a);
                    return bav(value, enumShift, isUnsigned);
                }
            }

            if (value.b == 23)
            {
                if (shift.b == 17)
                {
                    if (!isUnsigned)
                    {
                        var signedValue = ((S)value).a;
                        var signedCount = ((R)shift).a;
                        var signedResult = new S();
                        signedResult.a = signedValue >> signedCount;
                        return signedResult;
                    }

                    var unsignedValue = (ulong)((S)value).a;
                    var count = ((R)shift).a;
                    var result = new S();
                    result.a = (long)(unsignedValue >> count);
                    return result;
                }

                if (shift.b == 16)
                {
                    var enumShift = new R();
                    enumShift.a = Convert.ToInt32(shift.a);
                    return bav(value, enumShift, isUnsigned);
                }
            }

            // An enum value is replaced by an S when its underlying type is 64-bit and by an R
            // otherwise, and the shift is then retried with the same mode and count.
            if (value.b == 16)
            {
                var underlyingType = Enum.GetUnderlyingType(value.a.GetType());
                if (underlyingType == typeof( Int64 ) || underlyingType == typeof( UInt64 ))
                {
                    var longValue = new S();
                    longValue.a = Convert.ToInt64(value.a);
                    return bav(longValue, shift, isUnsigned);
                }

                var intValue = new R();
                intValue.a = Convert.ToInt32(value.a);
                return bav(intValue, shift, isUnsigned);
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Same as azz, but with signed, sign-propagating shift semantics.
        /// </summary>
        private void baw(I operand)
        {
            var shift = this.bbw();
            var value = this.bbw();
            var result = this.bav(value, shift, false);
            this.ayx(result);
        }

        /// <summary>
        /// Passes the float type to atq.
        /// </summary>
        private void bax(I operand)
        {
            this.atq(typeof(float));
        }

        /// <summary>
        /// Emits unbox.any for value types, and for types that za.oP7rENODwCyoz reports as generic
        /// parameters. All other types are handed to avz.
        /// </summary>
        private static void bay(ILGenerator ilg, Type type)
        {
            if (type.IsValueType || za.oP7rENODwCyoz(type).IsGenericParameter)
                ilg.Emit(OpCodes.Unbox_Any, type);

            else
                avz(ilg, type);
        }

        /// <summary>
        /// Pops right, then left, and pushes whatever auo returns for the pair.
        /// </summary>
        private void baz(I operand)
        {
            var right = this.bbw();
            var left = this.bbw();
            this.ayx(this.auo(left, right));
        }

        /// <summary>
        /// Recognises static Interlocked methods by comparing against six decoded names. On a match
        /// it takes the monitor on are and sets state.a to true, so the caller knows the lock is
        /// held and must be released.
        /// </summary>
        private void bba(ref b state, MethodBase method, bool ignored)
        {
            var isInterlocked = false;
            var declaringType = method.DeclaringType;
            var type = typeof( Interlocked );
            if (declaringType == type && method.IsStatic)
            {
                string name = method.Name;
                var str = name;
                if (str != af.S.A.bme(-516173533))
                {
                    if (str != af.S.A.bme(-516173347))
                    {
                        if (str != af.S.A.bme(-516173373))
                        {
                            if (str != af.S.A.bme(-516173325))
                            {
                                if (str != af.S.A.bme(-516173344))
                                {
                                    if (str == af.S.A.bme(-516173424))
                                        isInterlocked = true;
                                }

                                else
                                    isInterlocked = true;
                            }

                            else
                                isInterlocked = true;
                        }

                        else
                            isInterlocked = true;
                    }

                    else
                        isInterlocked = true;
                }

                else
                    isInterlocked = true;
            }

            if (isInterlocked)
            {
                // Acquiring the lock and setting the flag both happen inside a finally block,
                // which keeps the two steps together even if the thread is interrupted between
                // them.
                try
                {
                }
                finally
                {
                    Monitor.Enter (are);
                    state.a = true;
                }
            }
        }

        private void bbb(I operand)
        {
            this.atq(typeof(uint));
        }

        /// <summary>
        /// Resolves a method token in three steps: aua returns the token's information, bdm turns
        /// it into a MethodBase, and axd receives that MethodBase before it is returned.
        /// </summary>
        [DebuggerNonUserCode]
        private MethodBase bbc(int token)
        {
            var methodInfo = aua(token);
            var method = bdm(token, methodInfo);
            axd(method);
            return method;
        }

        /// <summary>
        /// Passes the U operand's value to aww.
        /// </summary>
        private void bbd(I operand)
        {
            var value = (U)operand;
            var number = value.a;
            aww(number);
        }

        /// <summary>
        /// Does nothing unless azn returns true. When the current method aqn has h false while the
        /// callee has h true and i false, the call is rejected with the exception built by atr from
        /// both signatures.
        /// </summary>
        private void bbe(G callee)
        {
            var isChecking = azn();
            if (isChecking)
            {
                var callerFlag = aqn.h;
                if (!callerFlag && callee.h)
                {
                    var calleeFlag = callee.i;
                    if (!calleeFlag)
                    {
                        var calleeSignature = bag(callee);
                        var callerSignature = bag(aqn);

                        throw (atr(callerSignature, calleeSignature));
                    }

                    return;
                }

                return;
            }

            return;
        }

        /// <summary>
        /// Same as bae, but with the fixed index 0 into arc.
        /// </summary>
        private void bbf(I operand)
        {
            var value = arc [0];
            var copy = value.x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D();
            ayx(copy);
        }

        /// <summary>
        /// Subtracts two S values. In unsigned mode, 1 - 2 throws OverflowException when checked.
        /// Unchecked, it wraps to 2^64-1, which is stored as the long -1.
        /// </summary>
        private static I bbg(I left, I right, bool checkOverflow, bool isUnsigned)
        {
            if (!isUnsigned)
            {
                var leftSigned = ((S)left).a;
                var rightSigned = ((S)right).a;
                long signedDifference;
                if (checkOverflow)
                    signedDifference = checked (leftSigned - rightSigned);

                else
                    signedDifference = leftSigned - rightSigned;

                var signedResult = new S();
                signedResult.a = signedDifference;
                return signedResult;
            }

            var leftValue = (ulong)((S)left).a;
            var rightValue = (ulong)((S)right).a;
            ulong difference;
            if (checkOverflow)
                difference = checked (leftValue - rightValue);

            else
                difference = leftValue - rightValue;

            var result = new S();
            result.a = unchecked ((long)difference);
            return result;
        }

        /// <summary>
        /// Pushes an ia that records only the local index from the P operand, not the value stored
        /// at that index.
        /// </summary>
        private void bbh(I operand)
        {
            var local = (P)operand;
            var reference = new ia();
            reference.a = local.a;
            this.ayx(reference);
        }

        /// <summary>
        /// Branches when the popped value counts as true. Numbers are true when nonzero, pointers
        /// when they are not zero, and enums when Convert.ToBoolean says so. Tag 14 and every
        /// unlisted tag are true when their object is non-null.
        /// </summary>
        private void bbi(I operand)
        {
            var value = bbw();
            var isTrue = false;
            switch (value.b)
            {
                case 9:
                    isTrue = ((Z)value).a != UIntPtr.Zero;
                    break;

                case 14:
                    isTrue = ((ca)value).a != null;
                    break;

                case 16:
                    isTrue = Convert.ToBoolean(((M)value).a);
                    break;

                case 17:
                    isTrue = ((R)value).a != 0;
                    break;

                case 21:
                    isTrue = ((Y)value).a != IntPtr.Zero;
                    break;

                case 23:
                    isTrue = ((S)value).a != 0L;
                    break;

                default:
                    isTrue = value.a != null;
                    break;
            }

            if (isTrue)
            {
                var target = ((V)operand).a;
                this.awh(target);
            }
        }

        /// <summary>
        /// Passes the double type to atq.
        /// </summary>
        private void bbj(I operand)
        {
            this.atq(typeof(double));
        }

        /// <summary>
        /// The top bit of the token selects auv, the next bit is passed to auv as a flag, and the
        /// low 30 bits form the token itself. For example, 0xC0000005 gives both flags set and
        /// token 5. When the top bit is clear, the c of the resolved entry is passed to ayn
        /// instead.
        /// </summary>
        private void bbk(I operand)
        {
            var token = ((R)operand).a;
            var highFlag = (token & int.MinValue) != 0;
            var secondFlag = (token & 1073741824) != 0;
            token &= 1073741823;
            if (highFlag)
                this.auv(token, null, null, secondFlag);

            else
            {
                var methodInfo = aua(token);
                var target = (v)methodInfo.c;
                this.ayn(target);
            }
        }

        /// <summary>
        /// Resolves the token through bbc and pushes the resulting MethodBase wrapped in an X.
        /// </summary>
        private void bbl(I operand)
        {
            var value = (R)operand;
            var token = value.a;
            var method = bbc(token);
            var handle = new X();
            handle.a = method;
            ayx(handle);
        }

        /// <summary>
        /// Builds one initial value for each entry of aqn.a by converting null to that entry's
        /// resolved type. The result has one element per entry, so it is empty when aqn.a is empty.
        /// </summary>
        private I[] bbn()
        {
            var locals = aqn.a;
            var count = locals.Length;
            var values = new I[count];

            for (var index = 0; index < count; index++)
                values[index] = aa.dRAtXWI2XU3kkOd2eDe28x( null, ase( locals[index].a, false ) );

            return values;
        }

        /// <summary>
        /// Exclusive or across ints, longs and enums. The result is a long S whenever either side
        /// is a long or a 64-bit enum, and an int is sign-extended first: R 5 ^ a 64-bit enum 3
        /// gives S 6. An int paired with a long tag, and any other unlisted pair, throws.
        /// </summary>
        private I bbo(I left, I right)
        {
            if (left.b == 17)
            {
                if (right.b == 17)
                {
                    var leftValue = ((R)left).a;
                    var rightValue = ((R)right).a;
                    var result = new R();
                    result.a = leftValue ^ rightValue;
                    return result;
                }

                if (right.b == 16)
                {
                    var leftValue = ((R)left).a;
                    var underlyingType = Enum.GetUnderlyingType(right.a.GetType());
                    if (underlyingType != typeof(long) && underlyingType != typeof(ulong))
                    {
                        var rightValue = Convert.ToInt32(right.a);
                        var result = new R();
                        result.a = leftValue ^ rightValue;
                        return result;
                    }

                    var rightLong = Convert.ToInt64(right.a);
                    var longResult = new S();
                    longResult.a = leftValue ^ rightLong;
                    return longResult;
                }
            }

            if (left.b == 23)
            {
                if (right.b == 23)
                {
                    var leftValue = ((S)left).a;
                    var rightValue = ((S)right).a;
                    var result = new S();
                    result.a = leftValue ^ rightValue;
                    return result;
                }

                if (right.b == 16)
                {
                    var leftValue = ((S)left).a;
                    var rightValue = Convert.ToInt64(right.a);
                    var result = new S();
                    result.a = leftValue ^ rightValue;
                    return result;
                }
            }

            if (left.b == 16)
            {
                switch (right.b)
                {
                    case 17:
                    {
                        var rightValue = ((R)right).a;
                        var underlyingType = Enum.GetUnderlyingType(left.a.GetType());
                        if (underlyingType != typeof(long) && underlyingType != typeof(ulong))
                        {
                            var leftValue = Convert.ToInt32(left.a);
                            var result = new R();
                            result.a = leftValue ^ rightValue;
                            return result;
                        }

                        var leftLong = Convert.ToInt64(left.a);
                        var longResult = new S();
                        longResult.a = leftLong ^ rightValue;
                        return longResult;
                    }

                    case 23:
                    {
                        var leftValue = Convert.ToInt64(left.a);
                        var rightValue = ((S)right).a;
                        var result = new S();
                        result.a = leftValue ^ rightValue;
                        return result;
                    }

                    case 16:
                    {
                        var leftType = Enum.GetUnderlyingType(left.a.GetType());
                        var rightType = Enum.GetUnderlyingType(right.a.GetType());
                        if (leftType != typeof(long) && leftType != typeof(ulong) && rightType != typeof(long) && rightType != typeof(ulong))
                        {
                            var leftValue = Convert.ToInt32(left.a);
                            var rightValue = Convert.ToInt32(right.a);
                            var result = new R();
                            result.a = leftValue ^ rightValue;
                            return result;
                        }

                        var leftLong = Convert.ToInt64(left.a);
                        var rightLong = Convert.ToInt64(right.a);
                        var longResult = new S();
                        longResult.a = leftLong ^ rightLong;
                        return longResult;
                    }
                }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Negates ints, longs and the tag 1 type. Enums are first converted to an S or an R
        /// according to their underlying type, then negated. Any other tag throws.
        /// </summary>
        private I bbp(I value)
        {
            if (value.b == 17)
            {
                var intValue = ((R)value).a;
                var intResult = new R();
                intResult.a = -intValue;
                return intResult;
            }

            if (value.b == 23)
            {
                var longValue = ((S)value).a;
                var longResult = new S();
                longResult.a = -longValue;
                return longResult;
            }

            if (value.b == 1)
            {
                var floatResult = new N();
                floatResult.a = -((N)value).a;
                return floatResult;
            }

            if (value.b == 16)
            {
                var underlyingType = Enum.GetUnderlyingType(value.a.GetType());
                if (underlyingType == typeof( Int64 ) || underlyingType == typeof( UInt64 ))
                {
                    var enumLong = new S();
                    enumLong.a = Convert.ToInt64(value.a);
                    return bbp(enumLong);
                }

                var enumInt = new R();
                enumInt.a = Convert.ToInt32(value.a);
                return bbp(enumInt);
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Bitwise or, with the same widening rules as bbo: int and 32-bit enum pairs stay R, and
        /// pairs involving a long or a 64-bit enum produce S. For example, R -1 | a 64-bit enum 0
        /// gives S -1, because the int is sign-extended.
        /// </summary>
        private I bbq(I left, I right)
        {
            if (left.b == 17)
            {
                if (right.b == 17)
                {
                    var leftValue = ((R)left).a;
                    var rightValue = ((R)right).a;
                    var result = new R();
                    result.a = leftValue | rightValue;
                    return result;
                }

                if (right.b == 16)
                {
                    var leftValue = ((R)left).a;
                    var underlyingType = Enum.GetUnderlyingType(right.a.GetType());
                    if (underlyingType != typeof(long) && underlyingType != typeof(ulong))
                    {
                        var rightValue = Convert.ToInt32(right.a);
                        var result = new R();
                        result.a = leftValue | rightValue;
                        return result;
                    }

                    var rightLong = Convert.ToInt64(right.a);
                    var longResult = new S();
                    longResult.a = leftValue | rightLong;
                    return longResult;
                }
            }

            if (left.b == 23)
            {
                if (right.b == 23)
                {
                    var leftValue = ((S)left).a;
                    var rightValue = ((S)right).a;
                    var result = new S();
                    result.a = leftValue | rightValue;
                    return result;
                }

                if (right.b == 16)
                {
                    var leftValue = ((S)left).a;
                    var rightValue = Convert.ToInt64(right.a);
                    var result = new S();
                    result.a = leftValue | rightValue;
                    return result;
                }
            }

            if (left.b == 16)
            {
                switch (right.b)
                {
                    case 17:
                    {
                        var rightValue = ((R)right).a;
                        var underlyingType = Enum.GetUnderlyingType(left.a.GetType());
                        if (underlyingType != typeof(long) && underlyingType != typeof(ulong))
                        {
                            var leftValue = Convert.ToInt32(left.a);
                            var result = new R();
                            result.a = leftValue | rightValue;
                            return result;
                        }

                        var leftLong = Convert.ToInt64(left.a);
                        var longResult = new S();
                        longResult.a = leftLong | (long)rightValue;
                        return longResult;
                    }

                    case 23:
                    {
                        var leftValue = Convert.ToInt64(left.a);
                        var rightValue = ((S)right).a;
                        var result = new S();
                        result.a = leftValue | rightValue;
                        return result;
                    }

                    case 16:
                    {
                        var leftType = Enum.GetUnderlyingType(left.a.GetType());
                        var rightType = Enum.GetUnderlyingType(right.a.GetType());
                        if (leftType != typeof(long) && leftType != typeof(ulong) && rightType != typeof(long) && rightType != typeof(ulong))
                        {
                            var leftValue = Convert.ToInt32(left.a);
                            var rightValue = Convert.ToInt32(right.a);
                            var result = new R();
                            result.a = leftValue | rightValue;
                            return result;
                        }

                        var leftLong = Convert.ToInt64(left.a);
                        var rightLong = Convert.ToInt64(right.a);
                        var longResult = new S();
                        longResult.a = leftLong | rightLong;
                        return longResult;
                    }
                }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// A nonzero condition registers a handler d with aqo, built from the current reader
        /// position and the ard state, and then clears aqp. bcm runs in both cases.
        /// </summary>
        private void bbr(I operand)
        {
            var condition = this.bbw();
            if (((R)condition).a != 0)
            {
                var reader = this.aqz;
                var position = reader.a.e;
                var state = this.ard;
                var handler = new d((uint)position, state);
                this.aqo.Q2ePTATryTTnT2jc4U0F(handler);
                this.aqp = false;
            }

            bcm();
        }

        /// <summary>
        /// Converts the popped value to IntPtr and pushes it as a Y. The int and long branches are
        /// identical. For enums, only the checked branch throws on values above long.MaxValue,
        /// while the unchecked branch wraps them to negative.
        /// </summary>
        private void bbs(bool checkOverflow)
        {
            var value = this.bbw();
            IntPtr pointer;

            switch (value.b)
            {
                case 17:
                {
                    if (checkOverflow)
                        pointer = new IntPtr(((R)value).a);

                    else
                        pointer = new IntPtr(((R)value).a);

                    break;
                }

                case 23:
                {
                    if (checkOverflow)
                        pointer = new IntPtr(((S)value).a);

                    else
                        pointer = new IntPtr(((S)value).a);

                    break;
                }

                case 16:
                {
                    if (checkOverflow)
                        pointer = new IntPtr(checked ((long)Convert.ToUInt64(((M)value).a)));

                    else
                        pointer = new IntPtr(unchecked ((long)Convert.ToUInt64(((M)value).a)));

                    break;
                }

                case 1:
                {
                    if (checkOverflow)
                        pointer = new IntPtr(checked ((long)((N)value).a));

                    else
                        pointer = new IntPtr(unchecked ((long)((N)value).a));

                    break;
                }

                default:
                    throw new InvalidOperationException();
            }

            var result = new Y();
            result.a = pointer;
            this.ayx(result);
        }

        /// <summary>
        /// Builds a FieldAccessException whose message comes from aub, given the caller name and
        /// the target name, each placed inside decoded surrounding text.
        /// </summary>
        private static Exception bbt(string callerName, string targetName)
        {
            return new FieldAccessException(aub(af.S.A.bme(-516173818) + callerName + af.S.A.bme(-516173606), af.S.A.bme(-516173212) + targetName + af.S.A.bme(-516173606)));
        }

        /// <summary>
        /// The type token is resolved with true as ase's second argument. The popped raw value is
        /// converted to that type, and the type is recorded in c before the value is pushed.
        /// </summary>
        private void bbu(I operand)
        {
            var typeToken = ((R)operand).a;
            var type = ase(typeToken, true);
            var value = aa.dRAtXWI2XU3kkOd2eDe28x(bbw().a, type);
            value.c = type;
            ayx(value);
        }

        /// <summary>
        /// Converts the value to the element type before calling Array.SetValue, so the stored
        /// object is the converted one. The long index suits arrays addressed by 64-bit positions.
        /// </summary>
        private void bbv(Type type, object value, long index, Array array)
        {
            var converted = aa.dRAtXWI2XU3kkOd2eDe28x(value, type);
            array.SetValue(converted.a, index);
        }

        /// <summary>
        /// Every handler reads its inputs through here. Handlers read right before left, so they
        /// rely on it yielding the most recently pushed value first.
        /// </summary>
        private I bbw()
        {
            return aqm.F2g9Fuj6dqQ9gWDbU3GjWvF();
        }

        /// <summary>
        /// Same pattern as bae, but reads aqb at the fixed index 3 instead of arc.
        /// </summary>
        private void bbx(I operand)
        {
            var value = aqb [3];
            var copy = value.x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D();
            ayx(copy);
        }

        /// <summary>
        /// Passes the type held in Ca.a to axx.
        /// </summary>
        private void bby(I operand)
        {
            this.axx(Ca.a);
        }

        /// <summary>
        /// Reads the aqb slot selected by the P operand. aqb is a separate array from the arc array
        /// used by bae.
        /// </summary>
        private void bbz(I operand)
        {
            var local = (P)operand;
            var index = (int)local.a;
            var copy = this.aqb[index].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D();
            this.ayx(copy);
        }

        /// <summary>
        /// Pops right, then left, and pushes their exclusive or computed by bbo.
        /// </summary>
        private void bca(I operand)
        {
            var right = this.bbw();
            var left = this.bbw();
            var result = this.bbo(left, right);
            this.ayx(result);
        }

        /// <summary>
        /// When aqn.g is set, runs the static constructor of the declaring type. RuntimeHelpers
        /// runs each class constructor at most once, so repeated calls here do not repeat it.
        /// </summary>
        private void bcb()
        {
            var mustInitialize = aqn.g;
            if (mustInitialize)
            {
                Type declaringType;
                try
                {
                    declaringType = ase(aqn.d, false);
                }
                catch (InvalidOperationException)
                {
                    declaringType = null;
                }

                if (declaringType != null)
                {
                    var typeHandle = declaringType.TypeHandle;
                    RuntimeHelpers.RunClassConstructor(typeHandle);
                }

                return;
            }

            return;
        }

        /// <summary>
        /// Less-than comparison. An enum on the left becomes an S. Enums and ints on the right are
        /// widened to match the left. For example, S 5 &lt; R 7 becomes S 5 &lt; S 7 and gives
        /// true. A left tag not listed yields false.
        /// </summary>
        private static bool bcc(I left, I right)
        {
            var result = false;
            switch (left.b)
            {
                case 1:
                    result = ((N)left).a < ((N)right).a;
                    break;

                case 16:
                    var enumLong = Convert.ToInt64(((M)left).a);
                    return bcc(new S{a = enumLong}, right);

                case 17:
                    if (right.b == 16)
                    {
                        var rightInt = Convert.ToInt32(((M)right).a);
                        return bcc(left, new R{a = rightInt});
                    }

                    result = ((R)left).a < ((R)right).a;
                    break;

                case 23:
                    if (right.b == 16)
                    {
                        var rightLong = Convert.ToInt64(((M)right).a);
                        return bcc(left, new S{a = rightLong});
                    }

                    if (right.b == 17)
                        return bcc(left, new S{a = ((R)right).a});

                    result = ((S)left).a < ((S)right).a;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Pushes the int constant 5. The operand is ignored.
        /// </summary>
        private void bcd(I operand)
        {
            var value = new R();
            value.a = 5;
            ayx(value);
        }

        /// <summary>
        /// Uses the same store sequence as baf, through bao.
        /// </summary>
        private void bce(I operand)
        {
            bao();
        }

        /// <summary>
        /// Pushes the int constant 4. The operand is ignored.
        /// </summary>
        private void bcf(I operand)
        {
            var value = new R();
            value.a = 4;
            ayx(value);
        }

        /// <summary>
        /// The mirror of bbi: branches when the popped value counts as false, meaning zero, a null
        /// pointer, an enum that converts to false, or a null object.
        /// </summary>
        private void bcg(I operand)
        {
            var value = this.bbw();
            bool isFalse;
            switch (value.b)
            {
                case 9:
                {
                    isFalse = ((Z)value).a == UIntPtr.Zero;
                    break;
                }

                case 14:
                {
                    isFalse = ((ca)value).a == null;
                    break;
                }

                case 16:
                {
                    isFalse = !Convert.ToBoolean(((M)value).a);
                    break;
                }

                case 17:
                {
                    isFalse = ((R)value).a == 0;
                    break;
                }

                case 21:
                {
                    isFalse = ((Y)value).a == IntPtr.Zero;
                    break;
                }

                case 23:
                {
                    isFalse = ((S)value).a == 0L;
                    break;
                }

                default:
                {
                    isFalse = value.a == null;
                    break;
                }
            }

            if (isFalse)
            {
                var target = ((V)operand).a;
                this.awh(target);
            }
        }

        /// <summary>
        /// Runs bde, and any exception it throws is passed to awy together with target 0, instead
        /// of propagating to the caller.
        /// </summary>
        private void bch()
        {
            try
            {
                bde ();
            }
            catch (Exception ex)
            {
                object exception = ex;
                awy(exception, 0u);
            }
        }

        /// <summary>
        /// Calls arp with false. The operand is ignored.
        /// </summary>
        private void bci(I operand)
        {
            this.arp(false);
        }

        /// <summary>
        /// Pushes the decoded operand itself, exactly as baj does.
        /// </summary>
        private void bcj(I operand)
        {
            ayx(operand);
        }
    }
}
