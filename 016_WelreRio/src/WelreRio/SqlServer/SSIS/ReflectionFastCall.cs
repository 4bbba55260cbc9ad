/*
 * Compiles a MethodInfo into a delegate taking a target object and an argument array, so later
 * calls go straight through emitted IL with no MethodInfo.Invoke. GetMethodInvoker emits code that
 * unpacks each array element into a typed local, calls the method, boxes or nulls the result, and
 * writes ref and out values back into the same array. The three helpers emit the cast or unbox,
 * the boxing, and the shortest integer-load instruction that it needs.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace WelreRio.SqlServer.SSIS
{
    internal static class ReflectionFastCall
    {
        /// <summary>
        /// For static methods the target is not loaded; the array holds arguments in declaration
        /// order and, after the call, the updated values of ref and out parameters.
        /// </summary>
        public delegate object FastInvokeHandler(object target, object[] paramters);

        public static FastInvokeHandler GetMethodInvoker(MethodInfo mi)
        {
            // The dynamic method is attached to the declaring type's module with skipVisibility
            // set, so its body may call non-public methods.
            DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, typeof(object), new Type[] { typeof(object), typeof(object[]) }, mi.DeclaringType.Module, true);
            ILGenerator il = dynamicMethod.GetILGenerator();
            ParameterInfo[] ps = mi.GetParameters();
            Type[] paramTypes = new Type[ps.Length];
            for (int i = 0; i < paramTypes.Length; i++)
            {
                // A by-reference parameter is stored as its element type so the local holds the
                // value itself; its address is taken at the call.
                if (ps[i].ParameterType.IsByRef) paramTypes[i] = ps[i].ParameterType.GetElementType();
                else paramTypes[i] = ps[i].ParameterType;
            }
            LocalBuilder[] locals = new LocalBuilder[paramTypes.Length];

            for (int i = 0; i < paramTypes.Length; i++)
            {
                locals[i] = il.DeclareLocal(paramTypes[i], true);
            }
            // For each i, the emitted code loads args[i], converts it to the parameter type and
            // stores it in local i. An array shorter than the parameter count fails with an index
            // error when the delegate runs.
            for (int i = 0; i < paramTypes.Length; i++)
            {
                il.Emit(OpCodes.Ldarg_1);
                EmitFastInt(il, i);
                il.Emit(OpCodes.Ldelem_Ref);
                EmitCastToReference(il, paramTypes[i]);
                il.Emit(OpCodes.Stloc, locals[i]);
            }
            // The target has to sit on the stack beneath the arguments, so it is loaded before any
            // of them.
            if (!mi.IsStatic)
            {
                il.Emit(OpCodes.Ldarg_0);
            }
            for (int i = 0; i < paramTypes.Length; i++)
            {
                // Passing the local's address lets the callee write straight into the local, which
                // the write-back loop then copies out.
                if (ps[i].ParameterType.IsByRef)
                    il.Emit(OpCodes.Ldloca_S, locals[i]);
                else
                    il.Emit(OpCodes.Ldloc, locals[i]);
            }
            // A static method is called directly; an instance method goes through callvirt, which
            // throws NullReferenceException on a null target.
            if (mi.IsStatic)
                il.EmitCall(OpCodes.Call, mi, null);
            else
                il.EmitCall(OpCodes.Callvirt, mi, null);
            // The result stays on the stack through the write-back loop and is returned last; void
            // methods push null so the delegate always returns an object.
            if (mi.ReturnType == typeof(void))
                il.Emit(OpCodes.Ldnull);
            else
                EmitBoxIfNeeded(il, mi.ReturnType);

            // Each by-reference local is copied back into args[i], boxed first when it is a value
            // type, so the caller reads out values from the array it passed.
            for (int i = 0; i < paramTypes.Length; i++)
            {
                if (ps[i].ParameterType.IsByRef)
                {
                    il.Emit(OpCodes.Ldarg_1);
                    EmitFastInt(il, i);
                    il.Emit(OpCodes.Ldloc, locals[i]);
                    if (locals[i].LocalType.IsValueType)
                        il.Emit(OpCodes.Box, locals[i].LocalType);
                    il.Emit(OpCodes.Stelem_Ref);
                }
            }

            il.Emit(OpCodes.Ret);
            FastInvokeHandler invoder = (FastInvokeHandler)dynamicMethod.CreateDelegate(typeof(FastInvokeHandler));
            return invoder;
        }

        /// <summary>
        /// Value types are unboxed, so a null or wrongly typed element throws; reference types get
        /// a checked cast that throws InvalidCastException on a mismatch.
        /// </summary>
        private static void EmitCastToReference(ILGenerator il, System.Type type)
        {
            if (type.IsValueType)
            {
                il.Emit(OpCodes.Unbox_Any, type);
            }
            else
            {
                il.Emit(OpCodes.Castclass, type);
            }
        }

        /// <summary>
        /// Reference-typed results are already objects and are left as they are.
        /// </summary>
        private static void EmitBoxIfNeeded(ILGenerator il, System.Type type)
        {
            if (type.IsValueType)
            {
                il.Emit(OpCodes.Box, type);
            }
        }

        /// <summary>
        /// Emits the shortest load for an integer: one-byte opcodes for -1 to 8, the short form for
        /// -128 to 127, and the four-byte form otherwise. Example: 5 gives Ldc_I4_5, 100 gives
        /// Ldc_I4_S, 300 gives Ldc_I4.
        /// </summary>
        private static void EmitFastInt(ILGenerator il, int value)
        {
            switch (value)
            {
                case -1:
                    il.Emit(OpCodes.Ldc_I4_M1);
                    return;
                case 0:
                    il.Emit(OpCodes.Ldc_I4_0);
                    return;
                case 1:
                    il.Emit(OpCodes.Ldc_I4_1);
                    return;
                case 2:
                    il.Emit(OpCodes.Ldc_I4_2);
                    return;
                case 3:
                    il.Emit(OpCodes.Ldc_I4_3);
                    return;
                case 4:
                    il.Emit(OpCodes.Ldc_I4_4);
                    return;
                case 5:
                    il.Emit(OpCodes.Ldc_I4_5);
                    return;
                case 6:
                    il.Emit(OpCodes.Ldc_I4_6);
                    return;
                case 7:
                    il.Emit(OpCodes.Ldc_I4_7);
                    return;
                case 8:
                    il.Emit(OpCodes.Ldc_I4_8);
                    return;
            }

            // The bounds are exactly the signed byte range, -128 to 127, which is what the (sbyte)
            // cast needs.
            if (value > -129 && value < 128)
            {
                il.Emit(OpCodes.Ldc_I4_S, (sbyte)value);
            }
            else
            {
                il.Emit(OpCodes.Ldc_I4, value);
            }
        }
    }
}
