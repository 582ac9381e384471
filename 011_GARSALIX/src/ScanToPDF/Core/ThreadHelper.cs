/*
 * Calls event handlers with (sender, EventArgs), moving the call onto the thread of an
 * ISynchronizeInvoke object when InvokeRequired says so. Otherwise the call goes through IL-built
 * delegates cached per method, in place of DynamicInvoke. CallDelegate splits multicast delegates
 * and recurses once per handler, so each target gets its own thread check. CreateDelegate builds
 * the wrappers, and s_cachedMethods holds them under a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection.Emit;

namespace ScanToPDF.Core
{
	public static class ThreadHelper
	{
		private delegate void CachedMethodDelegate(Object instance, Object sender, EventArgs param);
		/// <summary>
		/// The cache is shared across threads. Two threads may build the same entry, and the second
		/// write replaces the first with an equal wrapper.
		/// </summary>
		private static readonly Dictionary<System.Reflection.MethodInfo, CachedMethodDelegate> s_cachedMethods = new Dictionary<System.Reflection.MethodInfo, CachedMethodDelegate>();

		public static void CallDelegate(Delegate delegateToCall, Object sender, EventArgs param, object synchronisationObject = null)
		{
			if (delegateToCall != null)
			{
				bool bInvokeNeeded = false;

				ISynchronizeInvoke syncInvoke = null;

				// An explicit sync object is checked first. When it needs an invoke, the whole
				// delegate is marshalled without being split.
				if (synchronisationObject != null)
				{
					syncInvoke = (ISynchronizeInvoke)synchronisationObject;
					bInvokeNeeded = syncInvoke.InvokeRequired;
				}

				if (bInvokeNeeded == true)
				{
					syncInvoke.Invoke(delegateToCall, new Object[] { sender, param });
					return;
				}

				var invocationList = delegateToCall.GetInvocationList();
				if (invocationList.Length > 1)
				{
					foreach (var singleDelegate in invocationList)
						CallDelegate(singleDelegate, sender, param, synchronisationObject);
					return;
				}

				var target = delegateToCall.Target;
				var syncTarget = target as ISynchronizeInvoke;

				// A target such as a Windows Forms control decides for itself whether its handler
				// must be marshalled.
				if (syncTarget != null)
					bInvokeNeeded = syncTarget.InvokeRequired;

				if (bInvokeNeeded == false)
				{
					// this is a much faster version of DynamicInvoke
					var delegateMethod = delegateToCall.Method;

					CachedMethodDelegate func;
					bool foundInCache;

					lock (s_cachedMethods)
					{
						foundInCache = s_cachedMethods.TryGetValue(delegateMethod, out func);
					}

					if (foundInCache == false)
					{
						func = CreateDelegate(delegateMethod);

						lock (s_cachedMethods)
						{
							s_cachedMethods[delegateMethod] = func;
						}
					}

					// Only the delegate's Method and Target are used; a multicast delegate was split
					// above. For a static method the null target is not used.
					func(target, sender, param);
				}
				else
				{
					syncTarget.Invoke(delegateToCall, new Object[] { sender, param });
				}
			}
		}

		/// <summary>
		/// The emitted IL casts the instance to the declaring type (instance methods only) and
		/// loads the sender. It then applies isinst to the argument, so an EventArgs of the wrong
		/// subtype arrives as null instead of throwing. Virtual methods get callvirt.
		/// </summary>
		private static CachedMethodDelegate CreateDelegate(System.Reflection.MethodInfo methodInfo)
		{
			// Rejects anything except void methods on a class taking (object, an
			// EventArgs subtype).
			if (!methodInfo.DeclaringType.IsClass)
				throw CreateArgumentExceptionForMethodInfo(methodInfo, "Declaring type must be class for method: {0}.{1}");

			if (methodInfo.ReturnType != typeof(void))
				throw CreateArgumentExceptionForMethodInfo(methodInfo, "Method must return void: {0}.{1}");

			var paramInfos = methodInfo.GetParameters();

			if (paramInfos.Length != 2)
				throw CreateArgumentExceptionForMethodInfo(methodInfo, "Method must have exactly two parameters: {0}.{1}");

			if (paramInfos[0].ParameterType != typeof(object))
				throw CreateArgumentExceptionForMethodInfo(methodInfo, "Method first parameter must be of type object: {0}.{1}");

			var type = paramInfos[1].ParameterType;

			if (!typeof(EventArgs).IsAssignableFrom(type))
				throw CreateArgumentExceptionForMethodInfo(methodInfo, "Method second parameter must assignable to a variable of type EventArgs: {0}.{1}");

			// True skips visibility checks, so private handler methods can be called.
			bool restrictedSkipVisibility = true;
			var method = new DynamicMethod(
				string.Format(CultureInfo.InvariantCulture, "Run_{0}_{1}", methodInfo.DeclaringType.Name, methodInfo.Name),
				null,
				new Type[] { typeof(Object), typeof(Object), typeof(EventArgs) },
				restrictedSkipVisibility);

			var gen = method.GetILGenerator();
			if (!methodInfo.IsStatic)
			{
				gen.Emit(OpCodes.Ldarg_0);
				gen.Emit(OpCodes.Castclass, methodInfo.DeclaringType);
			}
			gen.Emit(OpCodes.Ldarg_1);
			gen.Emit(OpCodes.Ldarg_2);
			gen.Emit(OpCodes.Isinst, type);
			OpCode opCode = methodInfo.IsVirtual ? OpCodes.Callvirt : OpCodes.Call;
			gen.Emit(opCode, methodInfo);
			gen.Emit(OpCodes.Ret);

			return (CachedMethodDelegate)method.CreateDelegate(typeof(CachedMethodDelegate));
		}

		private static Exception CreateArgumentExceptionForMethodInfo(System.Reflection.MethodInfo methodInfo, string message)
		{
			return new ArgumentException(string.Format(CultureInfo.InvariantCulture, message,
				methodInfo.DeclaringType.FullName, methodInfo.Name), "methodInfo");
		}
	}
}
