using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

using _1C;

namespace AddIn
{
	/// <summary>
	/// Base of an add-in that hands the host's calls on to one API object: the host reaches the
	/// add-in's members through IReflect, and every one of them is looked up and invoked on Object.
	/// </summary>
	public abstract class CleverenceInterop : IInitDone, IReflect, IDisposable
	{
		protected CleverenceInterop()
		{
			Object = CreateInteropObject();
		}

		/// <summary>
		/// The API object that this add-in's calls go to.
		/// </summary>
		protected object Object { get; private set; }

		protected abstract object CreateInteropObject();

		protected abstract void InitImpl();

		protected abstract void DoneImpl();

		protected abstract void DisposeImpl();

		public void Init(object connection)
		{
			Application.AsyncEvent = connection as IAsyncEvent;
			InitImpl();
		}

		/// <summary>
		/// The host never calls Dispose, so Done does.
		/// </summary>
		public void Done()
		{
			DoneImpl();
			Dispose();
		}

		public void Dispose()
		{
			DisposeImpl();
		}

		public Type UnderlyingSystemType
		{
			get
			{
				return Object.GetType();
			}
		}

		public FieldInfo GetField(string name, BindingFlags bindingAttr)
		{
			return Object.GetType().GetField(name, bindingAttr);
		}

		public FieldInfo[] GetFields(BindingFlags bindingAttr)
		{
			return Object.GetType().GetFields(bindingAttr);
		}

		public MemberInfo[] GetMember(string name, BindingFlags bindingAttr)
		{
			return Object.GetType().GetMember(name, bindingAttr);
		}

		public MemberInfo[] GetMembers(BindingFlags bindingAttr)
		{
			return Object.GetType().GetMembers(bindingAttr);
		}

		public MethodInfo GetMethod(string name, BindingFlags bindingAttr)
		{
			return Object.GetType().GetMethod(name, bindingAttr);
		}

		public MethodInfo GetMethod(string name, BindingFlags bindingAttr, Binder binder, Type[] types, ParameterModifier[] modifiers)
		{
			return Object.GetType().GetMethod(name, bindingAttr, binder, types, modifiers);
		}

		public MethodInfo[] GetMethods(BindingFlags bindingAttr)
		{
			return Object.GetType().GetMethods(bindingAttr);
		}

		public PropertyInfo[] GetProperties(BindingFlags bindingAttr)
		{
			return Object.GetType().GetProperties(bindingAttr);
		}

		public PropertyInfo GetProperty(string name, BindingFlags bindingAttr)
		{
			return Object.GetType().GetProperty(name, bindingAttr);
		}

		public PropertyInfo GetProperty(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers)
		{
			return Object.GetType().GetProperty(name, bindingAttr, binder, returnType, types, modifiers);
		}

		/// <summary>
		/// Invokes on Object whatever target is handed in, finding its public instance and static
		/// members alike. A failed call is recorded as the static exception, logged and thrown on to the
		/// caller as the member's own exception, not the reflection wrapper.
		/// </summary>
		public object InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters)
		{
			if (CleverenceInteropStatics.Instance.DetailedLog) Log.Write(name);

			try
			{
				return Object.GetType().InvokeMember(name, invokeAttr | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static,
					binder, Object, args, modifiers, culture, namedParameters);
			}
			catch (Exception ex)
			{
				Exception error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
				CleverenceInteropStatics.Instance.SetStaticException(error);
				Log.Write(name, error);
				ExceptionDispatchInfo.Capture(error).Throw();
				throw;
			}
		}
	}
}
