/*
 * Keeps the card parsers and preprocessors registered with the cash server. Each list holds at
 * most one instance per runtime type. The Registered properties expose those lists directly, in
 * the order items were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	internal sealed class CardParsersService : ServiceBase, ICardParsersService
	{
		public CardParsersService(IConfigService configService, IServiceProvider serviceProvider) : base(serviceProvider, null)
		{
			this.configService = configService;
			this.preprocessors = new List<IPreProcessor>();
			this.parsers = new List<BaseCardParser>();
		}

		public IEnumerable<BaseCardParser> RegisteredParsers
		{
			get
			{
				return this.parsers;
			}
		}

		public IEnumerable<IPreProcessor> RegisteredPreProcessors
		{
			get
			{
				return this.preprocessors;
			}
		}

		/// <summary>
		/// A parser flagged optional is dropped silently unless its CardType is in the configured
		/// AllowedParsers. Any parser of the same concrete type is replaced, so re-adding one moves
		/// it to the end of the list.
		/// </summary>
		public void AddParser(BaseCardParser parser, bool isParserOptional)
		{
			if (parser == null)
			{
				throw new ArgumentNullException("parser");
			}
			if (isParserOptional && !this.configService.CashServerConfig.AllowedParsers.Contains(parser.CardType))
			{
				return;
			}
			this.parsers.RemoveAll((BaseCardParser p) => p.GetType() == parser.GetType());
			this.parsers.Add(parser);
		}

		public void AddPreprocessor(IPreProcessor preProcessor)
		{
			if (preProcessor == null)
			{
				throw new ArgumentNullException("preProcessor");
			}
			// As with parsers, a preprocessor of the same concrete type is replaced rather than
			// duplicated.
			this.preprocessors.RemoveAll((IPreProcessor p) => p.GetType() == preProcessor.GetType());
			this.preprocessors.Add(preProcessor);
		}

		private IConfigService configService;

		private readonly List<IPreProcessor> preprocessors;

		private readonly List<BaseCardParser> parsers;
	}
}
