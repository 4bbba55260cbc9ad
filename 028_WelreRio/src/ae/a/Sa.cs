using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading;
using System.Runtime.CompilerServices;

namespace ae.a
{
    internal sealed partial class Sa
    {
        private void azr(I instruction)
        {
            // The array reference is popped, and its length is pushed as an int (kind 17).
            Array array = (Array)this.bbz().a;
            R length = new R();
            length.a = array.Length;
            this.aza(length);
        }

        [Conditional("DEBUG")]
        private void azs(object value)
        {

        }

        private void azt(I instruction)
        {
            this.aya(typeof(double));
        }

        private void azu(I instruction)
        {
            this.bar();
        }

        private void azv(I instruction)
        {
            I right = this.bbz();
            I left = this.bbz();
            this.aza(this.ask(left, right, true, false));
        }

        /// <summary>
        /// Lookups hold the dictionary's lock so they are never concurrent with writers that lock
        /// the same map. A missing key returns null.
        /// </summary>
        private e azw(k key)
        {
            Dictionary<k, e> map = this.aqm;
            object syncRoot;
            Monitor.Enter(syncRoot = map);
            e result;
            try
            {
                this.aqm.TryGetValue(key, out result);
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
            return result;
        }

        private void azx(I instruction)
        {
            this.bdy();
        }

        /// <summary>
        /// For floating-point operands (kind 1) a separate comparison is used, so unordered results
        /// such as NaN are judged differently from the integer path. The branch is taken when the
        /// comparison fails.
        /// </summary>
        private void azy(I instruction)
        {
            I right = this.bbz();
            I left = this.bbz();
            bool branch;
            if (left.b == 1)
            {
                branch = !this.art(left, right);
            }
            else
            {
                branch = !this.avm(left, right);
            }
            if (branch)
            {
                uint target = ((V)instruction).aaw99azHkaUG50YgMt93Cb1;
                this.awk(target);
            }
        }

        /// <summary>
        /// This is a switch jump. The selector is treated as unsigned, so a negative value becomes
        /// a huge index and falls through like any out-of-range value. For example, -1 becomes
        /// 0xFFFFFFFF, which is at least targets.Length, so no branch is taken.
        /// </summary>
        private void azz(I instruction)
        {
            I value = this.bbz();
            int kind = value.b;
            uint index;
            switch (kind)
            {
                case 16:
                    index = (uint)Convert.ToInt64(value.a);
                    break;
                case 17:
                    index = (uint)((R)value).a;
                    break;
                case 23:
                    index = (uint)((S)value).a;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            R[] targets = (R[])((J)instruction).a;
            // An out-of-range selector continues with the next instruction instead of throwing,
            // which matches the semantics of the CIL switch instruction.
            if ((long)((ulong)index) >= (long)targets.Length)
            {
                return;
            }
            uint target = (uint)targets[(int)index].a;
            this.awk(target);
        }

        private void baa(I instruction)
        {
            this.aya(typeof(int));
        }

        /// <summary>
        /// This handles method calls the interpreter answers itself instead of invoking through
        /// reflection. It returns true when result has been set, and false when the caller must
        /// perform the real call. The Nullable branch covers members that reflection cannot call on
        /// a boxed null, because boxing an empty Nullable yields null.
        /// </summary>
        private bool bab(MethodBase method, object instance, ref object result, object[] arguments)
        {
            Type declaringType = method.DeclaringType;
            if (declaringType == null)
            {
                return false;
            }
            Assembly assembly;
            MethodBase caller;
            if (Ca.hhBDodbCt3sL1yGCLE4xa9BL(declaringType))
            {
                if (string.Equals(method.Name, af.S.A.bmh(307061762), StringComparison.Ordinal))
                {
                    // For a Nullable, a boxed value is either null or the underlying value, so
                    // "has a value" reduces to a null check on the instance.
                    result = (instance != null);
                }
                else
                {
                    if (string.Equals(method.Name, af.S.A.bmh(307061777), StringComparison.Ordinal))
                    {
                        if (instance == null)
                        {
                            bool? missing;
                            missing = default(bool?);
                            return missing.Value;
                        }
                        result = instance;
                    }
                    else
                    {
                        if (method.Name.Equals(af.S.A.bmh(307061857), StringComparison.Ordinal))
                        {
                            if (instance == null)
                            {
                                result = Activator.CreateInstance(Nullable.GetUnderlyingType(method.DeclaringType));
                            }
                            result = instance;
                        }
                        else
                        {
                            // An instance member on an empty Nullable yields null rather than
                            // being invoked. Static members fall through to the normal call.
                            if (instance == null && !method.IsStatic)
                            {
                                result = null;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            if (declaringType == Sa.aqf)
            {
                if (method.Name.Equals(af.S.A.bmh(307061833), StringComparison.Ordinal))
                {
                    result = Ca.e;
                    return true;
                }
                // The names tested here are answered from the context objects in arj. The first
                // Assembly found there wins. Without one, the call falls through to the normal
                // invocation.
                if (this.arj != null && method.Name == af.S.A.bmh(307062188))
                {
                    assembly = null;
                    object[] array = this.arj;
                    for (int i = 0; i < array.Length; i++)
                    {
                        object item = array[i];
                        assembly = (item as Assembly);
                        if (assembly != null)
                        {
                            result = assembly;
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (declaringType == Sa.are)
                {
                    if (method.Name == af.S.A.bmh(307062197))
                    {
                        // The first MethodBase in arj stands in for the calling method. Only if
                        // arj holds none does the interpreter's own current method get returned.
                        if (this.arj != null)
                        {
                            caller = null;
                            object[] array = this.arj;
                            for (int i = 0; i < array.Length; i++)
                            {
                                object item = array[i];
                                caller = (item as MethodBase);
                                if (caller != null)
                                {
                                    result = caller;
                                    return true;
                                }
                            }
                        }
                        result = MethodBase.GetCurrentMethod();
                        return true;
                    }
                }
                else
                {
                    // Multi-dimensional arrays expose runtime-provided Get, Set and Address
                    // methods, so they are routed to a dedicated handler.
                    if (declaringType.IsArray && declaringType.GetArrayRank() >= 2)
                    {
                        return this.auh(method, instance, ref result, arguments);
                    }
                }
            }
            return false;
        }

        private void bac(I instruction)
        {
            I right = this.bbz();
            I left = this.bbz();
            this.aza(this.bay(left, right, true));
        }

        private void bad(I instruction)
        {
            this.bbv(true);
        }

        private void bae(I instruction)
        {
            this.aya(typeof(ushort));
        }

        private void baf(I instruction)
        {
            uint target = ((V)instruction).aaw99azHkaUG50YgMt93Cb1;
            this.axb(null, target);
        }

        private void bag(I instruction)
        {
            throw new NotSupportedException(af.S.A.bmh(307062613));
        }

        private void bah(I instruction)
        {
            P index = (P)instruction;
            // A copy of the slot is pushed, so later changes to the stack value leave the stored
            // slot unchanged.
            this.aza(this.arf[(int)index.a].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D());
        }

        private void bai(I instruction)
        {
            this.bar();
        }

        /// <summary>
        /// This builds a readable signature of a method from its tokens. A parameter type that
        /// cannot be resolved shows up as an empty entry, because the null FullName joins as an
        /// empty string.
        /// </summary>
        private string baj(G method)
        {
            Type declaringType = this.ash(method.d, false);
            H[] parameters = method.b;
            string[] parameterTypeNames = new string[parameters.Length];
            int i;
            for (i = 0; i < parameters.Length; i++)
            {
                parameterTypeNames[i] = this.ash(parameters[i].a, false)?.FullName;
            }
            string parameterList = string.Join(af.S.A.bmh(307063407), parameterTypeNames);
            return declaringType.FullName + af.S.A.bmh(307063396) + method.c + af.S.A.bmh(307063420) + parameterList + af.S.A.bmh(307063412);
        }

        private void bak(I instruction)
        {
            this.aya(Sa.aqz);
        }

        private void bal(I instruction)
        {
            this.aza(this.arf[2].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D());
        }

        private void bam(I instruction)
        {
            this.aza(instruction);
        }

        /// <summary>
        /// This converts to ulong. The result is stored as a long bit pattern, so values above
        /// long.MaxValue appear negative but keep their bits.
        /// </summary>
        private void ban(bool checkOverflow)
        {
            I value = this.bbz();
            int kind = value.b;
            ulong converted;
            switch (kind)
            {
                case 1:
                    if (checkOverflow)
                    {
                        // With checking on, a negative or out-of-range double throws
                        // OverflowException. Without it, the result of the conversion is
                        // unspecified by the runtime.
                        converted = checked((ulong)((N)value).a);
                    }
                    else
                    {
                        converted = (ulong)((N)value).a;
                    }
                    break;
                case 16:
                    if (checkOverflow)
                    {
                        converted = Convert.ToUInt64(((M)value).a);
                    }
                    else
                    {
                        converted = Convert.ToUInt64(((M)value).a);
                    }
                    break;
                case 17:
                    if (checkOverflow)
                    {
                        converted = checked((ulong)((R)value).a);
                    }
                    else
                    {
                        converted = (ulong)((R)value).a;
                    }
                    break;
                case 23:
                    if (checkOverflow)
                    {
                        converted = checked((ulong)((S)value).a);
                    }
                    else
                    {
                        converted = (ulong)((S)value).a;
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
            S result = new S();
            result.a = (long)converted;
            this.aza(result);
        }

        /// <summary>
        /// This is the remainder operation on 64-bit values. The unsigned form reinterprets both
        /// bits as ulong. A zero divisor throws DivideByZeroException. In the signed form,
        /// long.MinValue % -1 can also throw on this runtime.
        /// </summary>
        private static I bao(I left, I right, bool isUnsigned)
        {
            long dividend;
            long divisor;
            if (!isUnsigned)
            {
                dividend = ((S)left).a;
                divisor = ((S)right).a;
                S signedResult = new S();
                signedResult.a = dividend % divisor;
                return signedResult;
            }
            ulong unsignedDividend = (ulong)((S)left).a;
            ulong unsignedDivisor = (ulong)((S)right).a;
            S unsignedResult = new S();
            unsignedResult.a = (long)(unsignedDividend % unsignedDivisor);
            return unsignedResult;
        }

        /// <summary>
        /// This converts to ushort and pushes the value zero-extended as an int. For example, an
        /// unchecked -1 becomes 65535.
        /// </summary>
        private void bap(bool checkOverflow)
        {
            I value = this.bbz();
            int kind = value.b;
            ushort converted;
            switch (kind)
            {
                case 1:
                    if (checkOverflow)
                    {
                        converted = checked((ushort)((N)value).a);
                    }
                    else
                    {
                        converted = (ushort)((N)value).a;
                    }
                    break;
                case 16:
                    if (checkOverflow)
                    {
                        converted = checked((ushort)Convert.ToUInt64(((M)value).a));
                    }
                    else
                    {
                        converted = (ushort)Convert.ToUInt64(((M)value).a);
                    }
                    break;
                case 17:
                    if (checkOverflow)
                    {
                        converted = checked((ushort)((R)value).a);
                    }
                    else
                    {
                        converted = (ushort)((R)value).a;
                    }
                    break;
                case 23:
                    if (checkOverflow)
                    {
                        converted = checked((ushort)((S)value).a);
                    }
                    else
                    {
                        converted = (ushort)((S)value).a;
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
            R result = new R();
            result.a = (int)converted;
            this.aza(result);
        }

        /// <summary>
        /// The copy is pushed after the original, so a value-type duplicate cannot alias the
        /// original.
        /// </summary>
        private void baq(I instruction)
        {
            I value = this.bbz();
            I copy = value.x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D();
            this.aza(value);
            this.aza(copy);
        }

        /// <summary>
        /// The value is popped first because it sits above the target address on the stack.
        /// </summary>
        private void bar()
        {
            I value = this.bbz();
            da target = (da)this.bbz();
            this.avf(target, value);
        }

        private void bas(I instruction)
        {
            this.ayp(Sa.aqz);
        }

        /// <summary>
        /// This reads one operand whose encoding depends on kind. Kinds that share a case are read
        /// identically. Kind 3 carries no operand and yields null. Kind 6 is a count followed by
        /// that many int branch targets. An unknown kind throws.
        /// </summary>
        private I bat(Fa reader, int kind)
        {
            switch (kind)
            {
                case 0:
                    {
                        N operand = new N();
                        operand.a = reader.fopeg1wZf5RBOjNiP2Ky3j9ueBjF1();
                        return operand;
                    }
                case 1:
                case 12:
                    {
                        P operand = new P();
                        operand.a = reader.P3MeHBPGzsdm();
                        return operand;
                    }
                case 2:
                    {
                        S operand = new S();
                        operand.a = reader.aiooZP3CnOeG6dbJOqwta3efJZmiUL();
                        return operand;
                    }
                case 3:
                    return null;
                case 4:
                    {
                        V operand = new V();
                        operand.a = reader.K0lHdMXGXWym();
                        return operand;
                    }
                case 5:
                case 10:
                    {
                        R operand = new R();
                        operand.a = reader.uaEe2v5uKqsBnsZ();
                        return operand;
                    }
                case 6:
                    {
                        int count = reader.uaEe2v5uKqsBnsZ();
                        R[] targets = new R[count];
                        for (int i = 0; i < count; i++)
                        {
                            targets[i] = new R
                            {
                                a = reader.uaEe2v5uKqsBnsZ()
                            };
                        }
                        J operand = new J();
                        operand.a = targets;
                        return operand;
                    }
                case 7:
                case 9:
                    {
                        U operand = new U();
                        operand.a = reader.FGLFEMsXbfbOjUmDVii4S();
                        return operand;
                    }
                case 8:
                    {
                        O operand = new O();
                        operand.a = reader.Qtjeh6ZOm66pPWJROH();
                        return operand;
                    }
                case 11:
                    {
                        T operand = new T();
                        operand.a = reader.YAv97MJq5u8fU();
                        return operand;
                    }
            }
            throw new Exception(af.S.A.bmh(307063613));
        }

        /// <summary>
        /// This converts to byte and pushes it as an int. An unchecked 300 becomes 44, because only
        /// the low 8 bits are kept; a checked 300 throws.
        /// </summary>
        private void bau(bool checkOverflow)
        {
            I value = this.bbz();
            int kind = value.b;
            byte converted;
            switch (kind)
            {
                case 1:
                    if (checkOverflow)
                    {
                        converted = checked((byte)((N)value).a);
                    }
                    else
                    {
                        converted = (byte)((N)value).a;
                    }
                    break;
                case 16:
                    if (checkOverflow)
                    {
                        converted = checked((byte)Convert.ToUInt64(((M)value).a));
                    }
                    else
                    {
                        converted = (byte)Convert.ToUInt64(((M)value).a);
                    }
                    break;
                case 17:
                    if (checkOverflow)
                    {
                        converted = checked((byte)((R)value).a);
                    }
                    else
                    {
                        converted = (byte)((R)value).a;
                    }
                    break;
                case 23:
                    if (checkOverflow)
                    {
                        converted = checked((byte)((S)value).a);
                    }
                    else
                    {
                        converted = (byte)((S)value).a;
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
            R result = new R();
            result.a = (int)converted;
            this.aza(result);
        }

        private void bav(I instruction)
        {
            I right = this.bbz();
            if (this.ays(this.bbz(), right))
            {
                uint target = ((V)instruction).aaw99azHkaUG50YgMt93Cb1;
                this.awk(target);
            }
        }

        /// <summary>
        /// The int operand is read as uint before widening, so -1 becomes 4294967295 rather than
        /// -1. The double and enum paths throw when the value does not fit in a long.
        /// </summary>
        private void baw(I instruction)
        {
            I value = this.bbz();
            int kind = value.b;
            long converted;
            switch (kind)
            {
                case 1:
                    converted = checked((long)((N)value).a);
                    break;
                case 16:
                    // Enum values go through ulong first, so a negative enum value throws here
                    // rather than converting.
                    converted = checked((long)Convert.ToUInt64(((M)value).a));
                    break;
                case 17:
                    converted = checked((long)(uint)((R)value).a);
                    break;
                case 23:
                    converted = checked((long)((S)value).a);
                    break;
                default:
                    throw new InvalidOperationException();
            }
            S result = new S();
            result.a = converted;
            this.aza(result);
        }

        private void bax(I instruction)
        {
            R constant = new R();
            constant.a = 6;
            this.aza(constant);
        }

        public object g1QcnpWbCsb0m0J(Stream stream, string name, object[] arguments)
        {
            return this.m06Sy8yJaSsbnjwTTG82ManGu(stream, name, arguments, null, null, null);
        }

        /// <summary>
        /// This is the shift operation. The value is either 32-bit (kind 17) or 64-bit (kind 23).
        /// Enum operands are first widened to their underlying width and retried. The shift count
        /// must be an int, or an enum converted to one.
        /// </summary>
        private I bay(I value, I shift, bool isUnsigned)
        {
            if (value.b == 17)
            {
                if (shift.b == 17)
                {
                    int number;
                    int count;
                    if (!isUnsigned)
                    {
                        number = ((R)value).a;
                        count = ((R)shift).a;
                        R signedResult = new R();
                        // C# masks the count to its low 5 bits for int, so a count of 33 shifts by
                        // 1.
                        signedResult.a = number >> count;
                        return signedResult;
                    }
                    // The logical shift reinterprets the bits as unsigned, so no sign bit is
                    // copied in. For example, -8 >>> 1 is 0x7FFFFFFC, whereas the signed form
                    // gives -4.
                    uint unsignedNumber = (uint)((R)value).a;
                    int unsignedCount = ((R)shift).a;
                    R unsignedResult = new R();
                    unsignedResult.a = (int)(unsignedNumber >> unsignedCount);
                    return unsignedResult;
                }
                else
                {
                    if (shift.b == 16)
                    {
                        I operand = value;
                        R convertedShift = new R();
                        convertedShift.a = Convert.ToInt32(shift.a);
                        return this.bay(operand, convertedShift, isUnsigned);
                    }
                }
            }
            if (value.b == 23)
            {
                if (shift.b == 17)
                {
                    long number;
                    int count;
                    if (!isUnsigned)
                    {
                        number = ((S)value).a;
                        count = ((R)shift).a;
                        S signedResult = new S();
                        // For long, the count is masked to its low 6 bits.
                        signedResult.a = number >> count;
                        return signedResult;
                    }
                    ulong unsignedNumber = (ulong)((S)value).a;
                    int unsignedCount = ((R)shift).a;
                    S unsignedResult = new S();
                    unsignedResult.a = (long)(unsignedNumber >> unsignedCount);
                    return unsignedResult;
                }
                else
                {
                    if (shift.b == 16)
                    {
                        I operand = value;
                        R convertedShift = new R();
                        convertedShift.a = Convert.ToInt32(shift.a);
                        return this.bay(operand, convertedShift, isUnsigned);
                    }
                }
            }
            if (value.b == 16)
            {
                // Enums backed by long or ulong take the 64-bit path. All other enums fit in an
                // int.
                Type underlyingType = Enum.GetUnderlyingType(value.a.GetType());
                if (underlyingType == typeof(long) || underlyingType == typeof(ulong))
                {
                    S longValue = new S();
                    longValue.a = Convert.ToInt64(value.a);
                    return this.bay(longValue, shift, isUnsigned);
                }
                R intValue = new R();
                intValue.a = Convert.ToInt32(value.a);
                return this.bay(intValue, shift, isUnsigned);
            }
            throw new InvalidOperationException();
        }

        private void baz(I instruction)
        {
            I right = this.bbz();
            I left = this.bbz();
            this.aza(this.bay(left, right, false));
        }

        private void bba(I instruction)
        {
            this.att(typeof(float));
        }

        /// <summary>
        /// Value types and generic parameters need Unbox_Any. Any other type is handled by awc.
        /// </summary>
        private static void bbb(ILGenerator generator, Type type)
        {
            if (type.IsValueType || za.oP7rENODwCyoz(type).IsGenericParameter)
            {
                generator.Emit(OpCodes.Unbox_Any, type);
                return;
            }
            Sa.awc(generator, type);
        }

        private void bbc(I instruction)
        {
            I right = this.bbz();
            I left = this.bbz();
            this.aza(this.aur(left, right));
        }

        /// <summary>
        /// Interlocked calls are not run through their real atomic path here, so matching static
        /// Interlocked members take a single shared lock instead. The lock is taken only when the
        /// name matches one of the listed members. The caller owns releasing it, guided by state.a.
        /// </summary>
        private void bbd(ref Sa.b state, MethodBase method, bool option)
        {
            bool flag = false;
            if (method.DeclaringType == typeof(Interlocked))
            {
                if (method.IsStatic)
                {
                    string name = method.Name;
                    if (((name == af.S.A.bmh(307062228) || name == af.S.A.bmh(307062058)) || name == af.S.A.bmh(307062068)) || name == af.S.A.bmh(307062020) || name == af.S.A.bmh(307062039) || name == af.S.A.bmh(307062119))
                    {
                        flag = true;
                    }
                }
            }
            if (flag)
            {
                // Taking the lock inside a finally block means a thread abort cannot land between
                // acquiring the monitor and recording it in state.a. The caller relies on that
                // record to know whether it must release the lock.
                try
                {
                }
                finally
                {
                    Monitor.Enter(Sa.arh);
                    state.a = true;
                }
            }
        }

        private void bbe(I instruction)
        {
            this.att(typeof(uint));
        }

        /// <summary>
        /// The resolved method goes through axg before it is returned, so every caller sees the
        /// same checked result.
        /// </summary>
        [DebuggerNonUserCode]
        private MethodBase bbf(int token)
        {
            C entry = this.aud(token);
            MethodBase result = this.bdp(token, entry);
            this.axg(result);
            return result;
        }

        private void bbg(I instruction)
        {
            U operand = (U)instruction;
            this.awz(operand.a);
        }

        /// <summary>
        /// This rejects the call when the check in azq is active and the callee's flags h and i
        /// differ from the caller's in this particular way. The exception names both methods.
        /// </summary>
        private void bbh(G method)
        {
            if (this.azq() && !this.aqq.h && method.h && !method.i)
            {
                string text = this.baj(method);
                throw Sa.atu(this.baj(this.aqq), text);
            }
        }

        private void bbi(I instruction)
        {
            this.aza(this.arf[0].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D());
        }

        /// <summary>
        /// This is 64-bit subtraction. The checked unsigned form throws when the subtrahend is
        /// larger, for example 1 - 2. The unchecked form wraps to 0xFFFFFFFFFFFFFFFF.
        /// </summary>
        private static I bbj(I left, I right, bool checkOverflow, bool isUnsigned)
        {
            if (!isUnsigned)
            {
                long minuend = ((S)left).a;
                long subtrahend = ((S)right).a;
                long difference;
                if (checkOverflow)
                {
                    difference = checked(minuend - subtrahend);
                }
                else
                {
                    difference = minuend - subtrahend;
                }
                S signedResult = new S();
                signedResult.a = difference;
                return signedResult;
            }
            ulong unsignedMinuend = (ulong)((S)left).a;
            ulong unsignedSubtrahend = (ulong)((S)right).a;
            ulong unsignedDifference;
            if (checkOverflow)
            {
                unsignedDifference = checked(unsignedMinuend - unsignedSubtrahend);
            }
            else
            {
                unsignedDifference = unsignedMinuend - unsignedSubtrahend;
            }
            S unsignedResult = new S();
            unsignedResult.a = (long)unsignedDifference;
            return unsignedResult;
        }

        private void bbk(I instruction)
        {
            P operand = (P)instruction;
            ia result = new ia();
            result.a = operand.a;
            this.aza(result);
        }

        /// <summary>
        /// This branches when the value is true, non-null or non-zero. Reference-like kinds test
        /// for null. Numeric kinds test for zero, and enums go through Convert.ToBoolean, so any
        /// non-zero member counts as true.
        /// </summary>
        private void bbl(I instruction)
        {
            I value = this.bbz();
            bool branch = false;
            switch (value.b)
            {
                case 0:
                case 3:
                case 4:
                case 6:
                case 7:
                case 8:
                case 10:
                case 11:
                case 12:
                case 13:
                case 18:
                case 19:
                case 20:
                case 22:
                    branch = (value.a != null);
                    break;
                case 1:
                    branch = (((N)value).a != 0);
                    break;
                case 9:
                    branch = (((Z)value).a != UIntPtr.Zero);
                    break;
                case 14:
                    branch = (((ca)value).a != null);
                    break;
                case 16:
                    branch = Convert.ToBoolean(((M)value).a);
                    break;
                case 17:
                    branch = (((R)value).a != 0);
                    break;
                case 21:
                    branch = (((Y)value).a != IntPtr.Zero);
                    break;
                case 23:
                    branch = (((S)value).a != 0L);
                    break;
                default:
                    branch = (value.a != null);
                    break;
            }
            if (branch)
            {
                uint target = ((V)instruction).aaw99azHkaUG50YgMt93Cb1;
                this.awk(target);
            }
        }

        private void bbm(I instruction)
        {
            this.att(typeof(double));
        }

        /// <summary>
        /// The operand packs flags into the top two bits of the token: bit 31 selects the dynamic
        /// path and bit 30 is passed through as a flag. Both are masked off before use, so
        /// 0xC0000005 becomes token 5 with both flags set.
        /// </summary>
        private void bbn(I instruction)
        {
            int token = ((R)instruction).a;
            int dynamicMask = -2147483648;
            bool flag = false;
            if ((token & 1073741824) != 0)
            {
                flag = true;
            }
            bool isDynamic = (token & dynamicMask) != 0;
            // 1073741823 is 0x3FFFFFFF and keeps only the low 30 bits, so neither flag bit ever
            // reaches the token lookup.
            token &= 1073741823;
            if (isDynamic)
            {
                this.auy(token, null, null, flag);
                return;
            }
            v field = (v)this.aud(token).c;
            this.ayq(field);
        }

        private void bbo(I instruction)
        {
            R token = (R)instruction;
            MethodBase method = this.bbf(token.a);
            X result = new X();
            result.a = method;
            this.aza(result);
        }

        /// <summary>
        /// The fields are read in this order because it is the order they appear in the stream.
        /// Reordering them would misread every later byte.
        /// </summary>
        private static ae.a.j bbp(Fa reader)
        {
            return new ae.a.j
            {
                b = reader.P3MeHBPGzsdm(),
                a = reader.uaEe2v5uKqsBnsZ(),
                f = reader.K0lHdMXGXWym(),
                e = reader.K0lHdMXGXWym(),
                d = reader.K0lHdMXGXWym(),
                c = reader.K0lHdMXGXWym()
            };
        }

        /// <summary>
        /// Locals start as default values of their declared types, so each slot has the right kind
        /// before its first store.
        /// </summary>
        private I[] bbq()
        {
            E[] locals = this.aqq.a;
            int count = locals.Length;
            I[] array = new I[count];
            for (int i = 0; i < count; i++)
            {
                array[i] = aa.dRAtXWI2XU3kkOd2eDe28x(null, this.ash(locals[i].a, false));
            }
            return array;
        }

        /// <summary>
        /// This is the xor operation over int, long and enum operands. An enum is widened to 64
        /// bits when either side's underlying type is long or ulong; otherwise the work stays in 32
        /// bits. Any other kind combination throws.
        /// </summary>
        private I bbr(I left, I right)
        {
            if (left.b == 17)
            {
                if (right.b == 17)
                {
                    int leftValue = ((R)left).a;
                    int rightValue = ((R)right).a;
                    R intResult = new R();
                    intResult.a = leftValue ^ rightValue;
                    return intResult;
                }
                if (right.b == 16)
                {
                    int leftValue = ((R)left).a;
                    Type underlyingType = Enum.GetUnderlyingType(right.a.GetType());
                    if (underlyingType == typeof(long) || underlyingType == typeof(ulong))
                    {
                        long rightValue = Convert.ToInt64(right.a);
                        S longResult = new S();
                        // The int is sign-extended to long before the xor, so -1 ^ 0L gives -1L.
                        longResult.a = rightValue ^ leftValue;
                        return longResult;
                    }
                    int enumValue = Convert.ToInt32(right.a);
                    R intResult = new R();
                    intResult.a = leftValue ^ enumValue;
                    return intResult;
                }
            }
            else
            {
                if (left.b == 23)
                {
                    if (right.b == 23)
                    {
                        long leftValue = ((S)left).a;
                        long rightValue = ((S)right).a;
                        S longResult = new S();
                        longResult.a = leftValue ^ rightValue;
                        return longResult;
                    }
                    if (right.b == 16)
                    {
                        long leftValue = ((S)left).a;
                        long rightValue = Convert.ToInt64(right.a);
                        S longResult = new S();
                        longResult.a = leftValue ^ rightValue;
                        return longResult;
                    }
                }
                else
                {
                    if (left.b == 16)
                    {
                        if (right.b == 17)
                        {
                            int rightValue = ((R)right).a;
                            Type leftUnderlyingType = Enum.GetUnderlyingType(left.a.GetType());
                            if (leftUnderlyingType == typeof(long) || leftUnderlyingType == typeof(ulong))
                            {
                                long leftValue = Convert.ToInt64(left.a);
                                S longResult = new S();
                                longResult.a = leftValue ^ rightValue;
                                return longResult;
                            }
                            int enumValue = Convert.ToInt32(left.a);
                            R intResult = new R();
                            intResult.a = enumValue ^ rightValue;
                            return intResult;
                        }
                        else
                        {
                            if (right.b == 23)
                            {
                                long leftValue = Convert.ToInt64(left.a);
                                long rightValue = ((S)right).a;
                                S longResult = new S();
                                longResult.a = leftValue ^ rightValue;
                                return longResult;
                            }
                            if (right.b == 16)
                            {
                                Type leftUnderlyingType = Enum.GetUnderlyingType(left.a.GetType());
                                Type rightUnderlyingType = Enum.GetUnderlyingType(right.a.GetType());
                                if (leftUnderlyingType == typeof(long) || leftUnderlyingType == typeof(ulong) || rightUnderlyingType == typeof(long) || rightUnderlyingType == typeof(ulong))
                                {
                                    long leftValue = Convert.ToInt64(left.a);
                                    long rightValue = Convert.ToInt64(right.a);
                                    S longResult = new S();
                                    longResult.a = leftValue ^ rightValue;
                                    return longResult;
                                }
                                int leftEnumValue = Convert.ToInt32(left.a);
                                int rightEnumValue = Convert.ToInt32(right.a);
                                R intResult = new R();
                                intResult.a = leftEnumValue ^ rightEnumValue;
                                return intResult;
                            }
                        }
                    }
                }
            }
            throw new InvalidOperationException();
        }

        private I bbs(I value)
        {
            if (value.b == 17)
            {
                int intValue = ((R)value).a;
                R intResult = new R();
                intResult.a = -intValue;
                return intResult;
            }
            if (value.b == 23)
            {
                long longValue = ((S)value).a;
                S longResult = new S();
                longResult.a = -longValue;
                return longResult;
            }
            if (value.b == 1)
            {
                N doubleResult = new N();
                doubleResult.a = -((N)value).a;
                return doubleResult;
            }
            if (value.b == 16)
            {
                Type underlyingType = Enum.GetUnderlyingType(value.a.GetType());
                if (underlyingType == typeof(long) || underlyingType == typeof(ulong))
                {
                    S longEnum = new S();
                    longEnum.a = Convert.ToInt64(value.a);
                    return this.bbs(longEnum);
                }
                R intEnum = new R();
                intEnum.a = Convert.ToInt32(value.a);
                return this.bbs(intEnum);
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// This is the or operation, with the same kind and width rules as the xor above. Any pair
        /// that does not match throws.
        /// </summary>
        private I bbt(I left, I right)
        {
            if (left.b == 17)
            {
                if (right.b == 17)
                {
                    int leftValue = ((R)left).a;
                    int rightValue = ((R)right).a;
                    R intResult = new R();
                    intResult.a = leftValue | rightValue;
                    return intResult;
                }
                if (right.b == 16)
                {
                    int leftValue = ((R)left).a;
                    Type underlyingType = Enum.GetUnderlyingType(right.a.GetType());
                    if (underlyingType == typeof(long) || underlyingType == typeof(ulong))
                    {
                        long rightValue = Convert.ToInt64(right.a);
                        S longResult = new S();
                        longResult.a = leftValue | rightValue;
                        return longResult;
                    }
                    int enumValue = Convert.ToInt32(right.a);
                    R intResult = new R();
                    intResult.a = leftValue | enumValue;
                    return intResult;
                }
            }
            else
            {
                if (left.b == 23)
                {
                    if (right.b == 23)
                    {
                        long leftValue = ((S)left).a;
                        long rightValue = ((S)right).a;
                        S longResult = new S();
                        longResult.a = leftValue | rightValue;
                        return longResult;
                    }
                    if (right.b == 16)
                    {
                        long leftValue = ((S)left).a;
                        long rightValue = Convert.ToInt64(right.a);
                        S longResult = new S();
                        longResult.a = leftValue | rightValue;
                        return longResult;
                    }
                }
                else
                {
                    if (left.b == 16)
                    {
                        if (right.b == 17)
                        {
                            int rightValue = ((R)right).a;
                            Type leftUnderlyingType = Enum.GetUnderlyingType(left.a.GetType());
                            if (leftUnderlyingType == typeof(long) || leftUnderlyingType == typeof(ulong))
                            {
                                long leftValue = Convert.ToInt64(left.a);
                                S longResult = new S();
                                longResult.a = leftValue | rightValue;
                                return longResult;
                            }
                            int enumValue = Convert.ToInt32(left.a);
                            R intResult = new R();
                            intResult.a = enumValue | rightValue;
                            return intResult;
                        }
                        else
                        {
                            if (right.b == 23)
                            {
                                long leftValue = Convert.ToInt64(left.a);
                                long rightValue = ((S)right).a;
                                S longResult = new S();
                                longResult.a = leftValue | rightValue;
                                return longResult;
                            }
                            if (right.b == 16)
                            {
                                Type leftUnderlyingType = Enum.GetUnderlyingType(left.a.GetType());
                                Type rightUnderlyingType = Enum.GetUnderlyingType(right.a.GetType());
                                if (leftUnderlyingType == typeof(long) || leftUnderlyingType == typeof(ulong) || rightUnderlyingType == typeof(long) || rightUnderlyingType == typeof(ulong))
                                {
                                    long leftValue = Convert.ToInt64(left.a);
                                    long rightValue = Convert.ToInt64(right.a);
                                    S longResult = new S();
                                    longResult.a = leftValue | rightValue;
                                    return longResult;
                                }
                                int leftEnumValue = Convert.ToInt32(left.a);
                                int rightEnumValue = Convert.ToInt32(right.a);
                                R intResult = new R();
                                intResult.a = leftEnumValue | rightEnumValue;
                                return intResult;
                            }
                        }
                    }
                }
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// A non-zero value on the stack records the current position and marks aqs false before
        /// continuing. The value must be an int kind, or the cast throws.
        /// </summary>
        private void bbu(I instruction)
        {
            if (((R)this.bbz()).a != 0)
            {
                this.aqr.Q2ePTATryTTnT2jc4U0F(new Sa.d((uint)this.arc.a.e, this.arg));
                this.aqs = false;
            }
            this.bcp();
        }

        /// <summary>
        /// This converts to a native int. On a 32-bit process the IntPtr(long) constructor throws
        /// for values outside the int range, even on the unchecked path.
        /// </summary>
        private void bbv(bool checkOverflow)
        {
            I value = this.bbz();
            int kind = value.b;
            IntPtr converted;
            switch (kind)
            {
                case 1:
                    if (checkOverflow)
                    {
                        converted = new IntPtr(checked((long)((N)value).a));
                    }
                    else
                    {
                        converted = new IntPtr((long)((N)value).a);
                    }
                    break;
                case 16:
                    if (checkOverflow)
                    {
                        converted = new IntPtr(checked((long)Convert.ToUInt64(((M)value).a)));
                    }
                    else
                    {
                        converted = new IntPtr((long)Convert.ToUInt64(((M)value).a));
                    }
                    break;
                case 17:
                    if (checkOverflow)
                    {
                        converted = new IntPtr(((R)value).a);
                    }
                    else
                    {
                        converted = new IntPtr(((R)value).a);
                    }
                    break;
                case 23:
                    if (checkOverflow)
                    {
                        converted = new IntPtr(((S)value).a);
                    }
                    else
                    {
                        converted = new IntPtr(((S)value).a);
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
            Y result = new Y();
            result.a = converted;
            this.aza(result);
        }

        private static Exception bbw(string fieldName, string detail)
        {
            return new FieldAccessException(Sa.aue(af.S.A.bmh(307062001) + fieldName + af.S.A.bmh(307061805), af.S.A.bmh(307062419) + detail + af.S.A.bmh(307061805)));
        }

        /// <summary>
        /// The coerced value records the type named by the token, so later operations see that type
        /// rather than the raw stack kind.
        /// </summary>
        private void bbx(I instruction)
        {
            int token = ((R)instruction).a;
            Type type = this.ash(token, true);
            I value = aa.dRAtXWI2XU3kkOd2eDe28x(this.bbz().a, type);
            value.c = type;
            this.aza(value);
        }

        /// <summary>
        /// The value is first coerced to the element type, so the array receives a value of the
        /// right type instead of the stack's widened form.
        /// </summary>
        private void bby(Type elementType, object value, long index, Array array)
        {
            I item = aa.dRAtXWI2XU3kkOd2eDe28x(value, elementType);
            array.SetValue(item.a, index);
        }

        private I bbz()
        {
            return this.aqp.F2g9Fuj6dqQ9gWDbU3GjWvF();
        }

        private void bca(I instruction)
        {
            this.aza(this.aqe[3].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D());
        }

        private void bcb(I instruction)
        {
            this.aya(Ca.a);
        }

        private void bcc(I instruction)
        {
            P index = (P)instruction;
            this.aza(this.aqe[(int)index.a].x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D());
        }

        private void bcd(I instruction)
        {
            I right = this.bbz();
            I left = this.bbz();
            this.aza(this.bbr(left, right));
        }

        /// <summary>
        /// The static constructor of the declaring type runs first when flag g is set. A type that
        /// cannot be resolved is skipped rather than failing the call.
        /// </summary>
        private void bce()
        {
            if (!this.aqq.g)
            {
                return;
            }
            Type type;
            try
            {
                type = this.ash(this.aqq.d, false);
            }
            catch (InvalidOperationException)
            {
                type = null;
            }
            if (type != null)
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
        }

        /// <summary>
        /// This is a strictly-less-than comparison. Enums are converted to match the other operand,
        /// and an int on the right is widened to long. Unlisted kinds on the left yield false. The
        /// comparison is signed, so for example 0xFFFFFFFF as an int counts as -1.
        /// </summary>
        private static bool bcf(I left, I right)
        {
            bool result = false;
            switch (left.b)
            {
                case 1:
                    result = (((N)left).a < ((N)right).a);
                    break;
                case 16:
                    // The left enum is widened to long and the comparison retried, so the right
                    // operand must also be convertible on that path.
                    return Sa.bcf(new S
                    {
                        a = Convert.ToInt64(((M)left).a)
                    }, right);
                case 17:
                    if (right.b == 16)
                    {
                        return Sa.bcf(left, new R
                        {
                            a = Convert.ToInt32(((M)right).a)
                        });
                    }
                    result = (((R)left).a < ((R)right).a);
                    break;
                case 23:
                    if (right.b == 16)
                    {
                        return Sa.bcf(left, new S
                        {
                            a = Convert.ToInt64(((M)right).a)
                        });
                    }
                    if (right.b == 17)
                    {
                        return Sa.bcf(left, new S
                        {
                            a = ((R)right).a
                        });
                    }
                    result = (((S)left).a < ((S)right).a);
                    break;
            }
            return result;
        }

        private void bcg(I instruction)
        {
            R constant = new R();
            constant.a = 5;
            this.aza(constant);
        }

        private void bch(I instruction)
        {
            this.bar();
        }

        private void bci(I instruction)
        {
            R constant = new R();
            constant.a = 4;
            this.aza(constant);
        }

        /// <summary>
        /// This is the exact inverse of the truthiness test above, and branches on false, null or
        /// zero. Both switches must list the same kinds.
        /// </summary>
        private void bcj(I instruction)
        {
            I value = this.bbz();
            bool branch = false;
            switch (value.b)
            {
                case 0:
                case 3:
                case 4:
                case 6:
                case 7:
                case 8:
                case 10:
                case 11:
                case 12:
                case 13:
                case 18:
                case 19:
                case 20:
                case 22:
                    branch = (value.a == null);
                    break;
                case 1:
                    branch = (((N)value).a == 0);
                    break;
                case 9:
                    branch = (((Z)value).a == UIntPtr.Zero);
                    break;
                case 14:
                    branch = (((ca)value).a == null);
                    break;
                case 16:
                    branch = !Convert.ToBoolean(((M)value).a);
                    break;
                case 17:
                    branch = (((R)value).a == 0);
                    break;
                case 21:
                    branch = (((Y)value).a == IntPtr.Zero);
                    break;
                case 23:
                    branch = (((S)value).a == 0L);
                    break;
                default:
                    branch = (value.a == null);
                    break;
            }
            if (branch)
            {
                uint target = ((V)instruction).aaw99azHkaUG50YgMt93Cb1;
                this.awk(target);
            }
        }

        /// <summary>
        /// Any exception thrown while running is handed to the exception dispatcher with target 0,
        /// so the interpreted handlers see it instead of the host.
        /// </summary>
        private void bck()
        {
            try
            {
                this.bdh();
            }
            catch (Exception exception)
            {
                object thrown = exception;
                this.axb(thrown, 0u);
            }
        }

        private void bcl(I instruction)
        {
            this.ars(false);
        }

        private void bcm(I instruction)
        {
            this.aza(instruction);
        }
    }
}
