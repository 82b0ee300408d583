using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using IpcServiceFramework.Data.Exceptions;
using log4net;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Helpers;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Base class for remote API service implementations.
	/// </summary>
	internal abstract class RemoteServiceBase : ServiceBase
	{
		/// <summary>
		///  Interval between calls to check if op io completed.
		/// </summary>
		public static readonly TimeSpan RepeatCallDelay = TimeSpan.FromSeconds( 5 );

		/// <summary>
		/// The cancellation token to stop the service when the server is stopping.
		/// </summary>
		private static CancellationToken applicationStopping = CancellationToken.None;

		/// <summary>
		/// RemoteServiceBase constructor.
		/// </summary>
		/// <param name="serviceProvider">Service provider.</param>
		/// <param name="customLog">Custom logger.</param>
		protected RemoteServiceBase( IServiceProvider serviceProvider, ILog customLog = null ) : base( serviceProvider, customLog )
		{
		}

		/// <summary>
		/// Initializes stop token on the server side.
		/// </summary>
		internal static void Initialize( IHostApplicationLifetime hostApplicationLifetime )
		{
			// Only the first call takes effect; later calls keep the token already captured, so
			// the service is bound to the first host lifetime passed in.
			if ( applicationStopping == CancellationToken.None )
			{
				applicationStopping = hostApplicationLifetime.ApplicationStopping;
			}
		}

		#region Common methods
		/// <summary>
		/// Returns FaultException for operation contract.
		/// </summary>
		/// <typeparam name="T"> Fault contract type.</typeparam>
		/// <param name="detail"> Fault contract instance.</param>
		/// <returns> Fault exception for operation contract.</returns>
		protected static FaultException<T> FaultException<T>( T detail )
		{
			return new FaultException<T>( detail );
		}

		/// <summary>
		/// Returns FaultException for operation contract.
		/// </summary>
		/// <typeparam name="T"> Fault contract type.</typeparam>
		/// <param name="detail"> Fault contract instance.</param>
		/// <param name="reason">Reason for fault.</param>
		/// <returns> Fault exception for operation contract.</returns>
		protected static FaultException<T> FaultException<T>( T detail, string reason )
		{
			return new FaultException<T>( detail, new FaultReason( reason ) );
		}

		/// <summary>
		/// Waits for operation end and returns result.
		/// </summary>
		/// <typeparam name="TResult">Result type.</typeparam>
		/// <param name="asyncResult">An IAsyncResult that references a asynchronous operation.</param>
		/// <returns>Async result.</returns>
		/// <remarks>
		/// If an exception is thrown during asynchronous execution, then after End is called on the exception is thrown.
		/// </remarks>
		/// <remarks>
		///  Mapping exceptions:
		///  <para><see cref="IpcCommunicationException" /> -> <see cref="CommunicationException" />(can be caught as <see cref="FaultException" />).</para>
		///  <para><see cref="IpcTimeoutException" /> -> <see cref="TimeoutException" /> (can be caught as <see cref="FaultException" />).</para>
		///  <para><see cref="IpcFaultException&lt;T&gt;" /> with <see cref="OperationFaultException" />
		///  -> corresponding exception (can be caught as <see cref="FaultException &lt;T&gt;" />).</para>
		///  <para>Other exceptions are wrapped into <code>FaultException&lt;string&gt;</code>.</para>
		///  <para>If IpcFaultException-based exception has <see cref="FaultContractAttribute"/> with custom FaultContract - it will be wrap in generic IpcFaultException-sub class.</para>
		///  <para>For convert IpcFaultException to FaultException use the <see cref="OperationFaultExceptionHelpers.AsFaultException"/>.</para>
		/// </remarks>
		protected static TResult WaitForCompletion<TResult>( IAsyncResult asyncResult )
		{
			if ( asyncResult == null )
			{
				throw new ArgumentNullException( "asyncResult" );
			}

			// The cast requires the IAsyncResult to be a Task<TResult>; any other implementation
			// throws InvalidCastException here.
			var task = ( Task<TResult> )asyncResult;
			try
			{
				// Waiting on the stop token lets a blocked caller return once the host starts
				// stopping instead of hanging on an unfinished remote call.
				task.Wait( applicationStopping );
				// Result does not block again here because the wait above has already completed
				// the task.
				return task.Result;
			}
			catch ( AggregateException e )
			{
				throw TranslateAggregateException( e );
			}
			catch ( OperationCanceledException ) when ( applicationStopping.IsCancellationRequested )
			{
				// The task is abandoned while still running; observing its exception later keeps a
				// late fault from surfacing as an unobserved task exception.
				task.ContinueWith( t => { var _ = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted );
				// During shutdown the caller gets a ServiceUnavailable fault rather than a bare
				// cancellation.
				throw FaultException( new ServiceUnavailable(), "Service is shutting down" );
			}
		}

		/// <summary>
		/// Waits for operation end and returns result.
		/// </summary>
		/// <param name="asyncResult">An <see cref="IAsyncResult" /> that references an asynchronous operation.</param>
		/// <remarks>
		///  If an exception is thrown during asynchronous execution, then after End is called on the exception is thrown.
		/// </remarks>
		/// <remarks>
		///  Mapping exceptions:
		///  <para><see cref="IpcCommunicationException" /> -> <see cref="CommunicationException" />(can be caught as <see cref="FaultException" />).</para>
		///  <para><see cref="IpcTimeoutException" /> -> <see cref="TimeoutException" /> (can be caught as <see cref="FaultException" />).</para>
		///  <para><see cref="IpcFaultException&lt;T&gt;" /> with <see cref="OperationFaultException" />
		///  -> corresponding exception (can be caught as <see cref="FaultException &lt;T&gt;" />).</para>
		///  <para>Other exceptions are wrapped into <code>FaultException&lt;string&gt;</code>.</para>
		///  <para>If IpcFaultException-based exception has <see cref="FaultContractAttribute"/> with custom FaultContract - it will be wrap in generic IpcFaultException-sub class.</para>
		///  <para>For convert IpcFaultException to FaultException use the <see cref="OperationFaultExceptionHelpers.AsFaultException"/>.</para>
		/// </remarks>
		protected static void WaitForCompletion( IAsyncResult asyncResult )
		{
			if ( asyncResult == null )
			{
				throw new ArgumentNullException( "asyncResult" );
			}

			// The cast requires the IAsyncResult to be a Task; any other implementation throws
			// InvalidCastException here.
			var task = ( Task )asyncResult;
			try
			{
				task.Wait( applicationStopping );
			}
			catch ( AggregateException e )
			{
				throw TranslateAggregateException( e );
			}
			catch ( OperationCanceledException ) when ( applicationStopping.IsCancellationRequested )
			{
				// Same as the generic overload: the abandoned task's eventual exception is
				// observed so it is not reported as unobserved.
				task.ContinueWith( t => { var _ = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted );
				throw FaultException( new ServiceUnavailable(), "Service is shutting down" );
			}
		}
		#endregion

		#region Exceptions handling for Ipc-client
		/// <summary>
		/// Aggregate exception handling. Check for inner exception = <see cref="IpcCommunicationException" />, <see cref="IpcTimeoutException" />, <see cref="IpcFaultException" />.
		/// </summary>
		/// <param name="aggregateException"> <see cref="AggregateException" /> instance to handling.</param>
		/// <returns>Base <see cref="Exception" /> with transform on client exception, or aggregateException if it aggregate of many inner exceptions.</returns>
		/// <remarks>
		///  Mapping exceptions:
		///  <para><see cref="IpcCommunicationException" /> -> <see cref="CommunicationException" />(can be caught as <see cref="FaultException" />).</para>
		///  <para><see cref="IpcTimeoutException" /> -> <see cref="TimeoutException" /> (can be caught as <see cref="FaultException" />).</para>
		///  <para><see cref="IpcFaultException&lt;T&gt;" /> with <see cref="OperationFaultException" />
		///  -> corresponding exception (can be caught as <see cref="FaultException &lt;T&gt;" />).</para>
		///  <para>Other exceptions are wrapped into <code>FaultException&lt;string&gt;</code>.</para>
		///  <para>If IpcFaultException-based exception has <see cref="FaultContractAttribute"/> with custom FaultContract - it will be wrap in generic IpcFaultException-sub class.</para>
		///  <para>For convert IpcFaultException to FaultException use the <see cref="OperationFaultExceptionHelpers.AsFaultException"/>.</para>
		/// </remarks>
		protected static Exception TranslateAggregateException( AggregateException aggregateException )
		{
			// Flattening unwraps nested aggregates, so a single failure wrapped several levels
			// deep still counts as one inner exception.
			var flattenException = aggregateException.Flatten();
			if( flattenException.InnerExceptions.Count != 1 )
			{
				// With zero or several inner exceptions no single mapping applies, so the whole
				// flattened aggregate is returned.
				return flattenException.PrepareForRethrow();
			}

			var innerException = flattenException.InnerException;

			if( innerException is IpcFaultException ipcFaultException )
			{
				// IPC faults are turned into WCF fault exceptions so callers can catch
				// FaultException<T>.
				return ipcFaultException.AsFaultException();
			}
			else if ( innerException is System.ServiceModel.FaultException wcfFaultException )
			{
				// A WCF fault is already in the form callers expect and is only prepared for
				// rethrow.
				return wcfFaultException.PrepareForRethrow();
			}
			else
			{
				return innerException.PrepareForRethrow();
			}
		}

		/// <summary>
		/// Gets InnerException for AggregateException instance or throws AggregateException with message.
		/// </summary>
		/// <param name="aggregateException">AggregateException source.</param>
		/// <param name="log">console logger</param>
		/// <returns>InnerException for AggregateException instance. If exceptions are many - throw AggregateException.</returns>
		public static Exception GetSingleInnerExceptionOrThrow( AggregateException aggregateException,
		                                                        ILog log )
		{
			if( aggregateException == null )
			{
				throw new ArgumentNullException( "aggregateException" );
			}

			if( log == null )
			{
				throw new ArgumentNullException( "log" );
			}

			var flattenException = aggregateException.Flatten();
			// Unlike TranslateAggregateException, an empty aggregate passes this check and yields
			// a null inner exception.
			if( flattenException.InnerExceptions.Count > 1 )
			{
				// The original, unflattened aggregate is logged so its nesting is kept in the log.
				log.Error( "Unexpected exception", aggregateException );
				throw flattenException.PrepareForRethrow();
			}

			var innerException = flattenException.InnerException;

			if( innerException is IpcFaultException ipcFaultException )
			{
				return ipcFaultException.AsFaultException();
			}
			else
			{
				// Non-IPC exceptions are returned as they are, without preparing them for rethrow.
				return innerException;
			}
		}
		#endregion
	}
}
