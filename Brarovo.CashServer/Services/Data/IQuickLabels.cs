/*
 * Quick labels for a department and restaurant section, with label info and a list of page names.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IQuickLabels : IServerEntity, IRootEntity
	{
		Guid DepartmentId { get; }

		IRestaurantSection Section { get; }

		ILabelsInfo Labels { get; }

		List<string> PageNames { get; }
	}
}
