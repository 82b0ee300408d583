/*
 * Card processing mapping that adds a single flag, BonusEnabled, to the id and localizable name
 * kept by CardProcessingMapping. Unlike the task and result classes around it, it is marked as a
 * root entity.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
	[Brarovo.Framework.Data.RootEntity]
	[Brarovo.Framework.Data.DataClass("WeldelixMapping")]
	public class WeldelixMapping : CardProcessingMapping
	{
		
		/// <y:doc><summary>
		/// Использовать бонусы
		/// </summary></y:doc>
		private System.Boolean bonusEnabled;

	    /// <summary>
	    /// Leaves BonusEnabled at false.
	    /// </summary>
	    protected WeldelixMapping()
	    {
	    }

	    public WeldelixMapping(System.Guid id, LocalizableValue name, System.Boolean bonusEnabled) : base(id, name)
	    {
	        this.bonusEnabled = bonusEnabled;
	    }
        
	    /// <y:doc><summary>
		/// Использовать бонусы
		/// </summary></y:doc>
		public System.Boolean BonusEnabled
		{
			get
			{
			    return this.bonusEnabled;
			}
			set
			{
			    this.bonusEnabled = value;
			}
		}
	}
}
