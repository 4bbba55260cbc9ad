/*
 * Turns a MethodInfo into a delegate that calls it through IL built at run time instead of through
 * MethodInfo.Invoke. The emitted code unpacks each slot of the argument array into a typed local.
 * It pushes the target for instance methods, makes the call, and boxes the result or yields null
 * for void. Before returning, it writes ref and out locals back into the same array. The private
 * helpers emit the single casts, boxes and integer constants this sequence needs.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Class for fast invocations with reflection object.
	/// Generates embedded code with Reflector.Emit.DynamicMethod.
	/// Supports ref and out parameters.
	/// </summary>
    static class ReflectionFastCall
    {
        /// <summary>
        /// The target is ignored for static methods, and paramters must hold one slot per declared
        /// parameter, in declaration order.
        /// </summary>
        public delegate object FastInvokeHandler(object target, object[] paramters);

		/// <summary>
		/// Creates a dynamic method for a specific MethodInfo.
		/// </summary>
        public static FastInvokeHandler GetMethodInvoker(MethodInfo methodInfo)
        {
            // The dynamic method is attached to the declaring type's module with skipVisibility
            // set, so the emitted call may reach non-public members.
            DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, typeof(object), new Type[] { typeof(object), typeof(object[]) }, methodInfo.DeclaringType.Module, true);
            ILGenerator il = dynamicMethod.GetILGenerator();
            ParameterInfo[] ps = methodInfo.GetParameters();
            Type[] paramTypes = new Type[ps.Length];

            // For ref and out parameters the local takes the element type; a ref int parameter
            // gets an int local, and that local's address is what gets passed.
            for (int i = 0; i < paramTypes.Length; i++)
            {
                if (ps[i].ParameterType.IsByRef)
                    paramTypes[i] = ps[i].ParameterType.GetElementType();
                else
                    paramTypes[i] = ps[i].ParameterType;
            }
            LocalBuilder[] locals = new LocalBuilder[paramTypes.Length];

            for (int i = 0; i < paramTypes.Length; i++)
                locals[i] = il.DeclareLocal(paramTypes[i], true);

            // Every slot, including those for out parameters, is read and cast before the call. A
            // value-type slot must therefore hold a boxed value of exactly that type, and unboxing
            // null throws NullReferenceException.
            for (int i = 0; i < paramTypes.Length; i++)
            {
                il.Emit(OpCodes.Ldarg_1);
                EmitFastInt(il, i);
                il.Emit(OpCodes.Ldelem_Ref);
                EmitCastToReference(il, paramTypes[i]);
                il.Emit(OpCodes.Stloc, locals[i]);
            }
            if (!methodInfo.IsStatic)
            {
                il.Emit(OpCodes.Ldarg_0);
            }
            for (int i = 0; i < paramTypes.Length; i++)
            {
                if (ps[i].ParameterType.IsByRef)
                    il.Emit(OpCodes.Ldloca_S, locals[i]);
                else
                    il.Emit(OpCodes.Ldloc, locals[i]);
            }
            // Instance methods are called with callvirt, which throws NullReferenceException when
            // the target is null.
            if (methodInfo.IsStatic)
                il.EmitCall(OpCodes.Call, methodInfo, null);
            else
                il.EmitCall(OpCodes.Callvirt, methodInfo, null);

            if (methodInfo.ReturnType == typeof(void))
                il.Emit(OpCodes.Ldnull);
            else
                EmitBoxIfNeeded(il, methodInfo.ReturnType);

            // The return value stays on the evaluation stack during this write-back and is what
            // ret finally returns; boxed copies of the updated locals replace the caller's array
            // slots.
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
		/// Emit UnboxAny for value types and CastClass for reference types.
		/// </summary>
        private static void EmitCastToReference(ILGenerator il, Type type)
        {
            if (type.IsValueType)
                il.Emit(OpCodes.Unbox_Any, type);
            else
                il.Emit(OpCodes.Castclass, type);
        }

		/// <summary>
		/// Emit BoxIfNeeded
		/// </summary>
        private static void EmitBoxIfNeeded(ILGenerator il, System.Type type)
        {
            if (type.IsValueType)
            {
                il.Emit(OpCodes.Box, type);
            }
        }

        /// <summary>
        /// Emits the shortest load for an integer: -1 to 8 have their own opcodes, and -128 to 127
        /// use the one-byte form. For example, index 20 emits Ldc_I4_S 20 and index 200 emits
        /// Ldc_I4 200.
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
