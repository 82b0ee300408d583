/*
 * A courier's route: the courier id and a collection of LegDto stops.
 */
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

#nullable disable
namespace Brarovo.Data;

[DataClass("RouteDto")]
public class RouteDto
{
    private Guid courierId;
    /// <summary>
    /// Backed by a List created with the object, so legs are added in place through Path and kept
    /// in insertion order.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly ICollection<LegDto> path = new List<LegDto>();

    protected RouteDto()
    {
    }

    public RouteDto(Guid courierId) => this.courierId = courierId;

    public Guid CourierId
    {
      get => this.courierId;
      set => this.courierId = value;
    }

    public ICollection<LegDto> Path => this.path;
}
