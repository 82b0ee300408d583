using System;

using JetBrains.Annotations;

using IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V10.Helpers
{
	/// <summary>
	/// Вспомогательные методы работы с <see cref="IRemotableAction{T}"/> и <see cref="IRemotableFunc{TArg1,TResult}"/>.
	/// </summary>
	internal static class RemotableCallbackHelper
	{
		/// <summary>
		/// Возвращает действие, соответствующее делегату <see cref="RemotableAction{T}.RealAction"/>, если <paramref name="callback"/> является экземпляром <see cref="RemotableAction{T}"/>.
		/// В противном случае - само действие <paramref name="callback"/>.
		/// В обоих случаях, действие выполняется в текущем домене.
		/// </summary>
		/// <param name="callback">Действие (потенциально, междоменное).</param>
		/// <typeparam name="T">Тип аргумента действия.</typeparam>
		/// <returns>Если <paramref name="callback"/> является экземпляром <see cref="RemotableAction{T}"/> - возвращает значение <see cref="RemotableAction{T}.RealAction"/>. В противном случае - само <paramref name="callback"/>.</returns>
		internal static Action<T> InvokeRemotable<T>([NotNull] this IRemotableAction<T> callback)
		{
			// Extracting the concrete wrapper lets the delegate invoke it directly in the current
			// domain instead of going through the interface's remote call.
			var remotableAction = callback as RemotableAction<T>;
			// For any other implementation, the interface's own Invoke method is bound, so the
			// result is always a non-null delegate for a non-null callback.
			return remotableAction != null ? remotableAction.Invoke : new Action<T>(callback.Invoke);
		}

		/// <summary>
		/// Возвращает действие, соответствующее делегату <see cref="RemotableFunc{TResult}.RealFunc"/>, если <paramref name="callback"/> является экземпляром <see cref="RemotableFunc{TResult}"/>.
		/// В противном случае - само действие <paramref name="callback"/>.
		/// В обоих случаях, действие выполняется в текущем домене.
		/// </summary>
		/// <param name="callback">Делегат (потенциально, междоменное).</param>
		/// <typeparam name="TResult">Тип результата функции.</typeparam>
		/// <returns>Если <paramref name="callback"/> является экземпляром <see cref="RemotableFunc{TResult}"/> - возвращает значение <see cref="RemotableFunc{TResult}.RealFunc"/>. В противном случае - само <paramref name="callback"/>.</returns>
		internal static Func<TResult> InvokeRemotable<TResult>([NotNull] this IRemotableFunc<TResult> callback)
		{
			// Same unwrapping for parameterless functions: a RemotableFunc is called directly,
			// anything else through the interface.
			var remotableFunc = callback as RemotableFunc<TResult>;
			return remotableFunc != null ? remotableFunc.Invoke : new Func<TResult>(callback.Invoke);
		}

		/// <summary>
		/// Возвращает действие, соответствующее делегату <see cref="RemotableFunc{TArg,TResult}.RealFunc"/>, если <paramref name="callback"/> является экземпляром <see cref="RemotableFunc{TArg,TResult}"/>.
		/// В противном случае - само действие <paramref name="callback"/>.
		/// В обоих случаях, действие выполняется в текущем домене.
		/// </summary>
		/// <param name="callback">Делегат (потенциально, междоменное).</param>
		/// <typeparam name="TArg">Тип аргумента функции.</typeparam>
		/// <typeparam name="TResult">Тип результата функции.</typeparam>
		/// <returns>Если <paramref name="callback"/> является экземпляром <see cref="RemotableFunc{TArg,TResult}"/> - возвращает значение <see cref="RemotableFunc{TArg,TResult}.RealFunc"/>. В противном случае - само <paramref name="callback"/>.</returns>
		internal static Func<TArg, TResult> InvokeRemotable<TArg, TResult>([NotNull] this IRemotableFunc<TArg, TResult> callback)
		{
			// Same unwrapping for one-argument functions; a null callback fails only when it is
			// dereferenced in the fallback branch.
			var remotableFunc = callback as RemotableFunc<TArg, TResult>;
			return remotableFunc != null ? remotableFunc.Invoke : new Func<TArg, TResult>(callback.Invoke);
		}
	}
}
