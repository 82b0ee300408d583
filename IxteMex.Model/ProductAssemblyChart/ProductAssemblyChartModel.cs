/*
 * Builds a read-only description of a product and its assembly chart for display. It covers an
 * optional photo decoded from base64, the chart's item rows for one size numbered in sort order,
 * an output weight, a summary line and formatted text runs for descriptive sections. Everything
 * except CurrentPage is computed once in the constructor. Without a chart, Items and SummaryText
 * stay null and only product-level sections appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart;
using IxteMex.Localization.Resources;
using PresentationRun = System.Windows.Documents.Run;

namespace IxteMex.Model.ProductAssemblyChart {
	
	/// <summary>
	/// Модель состава блюда
	/// </summary>
	internal class ProductAssemblyChartModel : ModelBase<ProductAssemblyChartModel>, IProductAssemblyChartModel {

		/// <summary>
		/// currentProduct is required; size and assemblyChart may be null.
		/// </summary>
		internal ProductAssemblyChartModel(IProduct currentProduct, IProductSize size, 
			AssemblyChart assemblyChart, string encodedPhoto) {
			if (currentProduct == null) throw new ArgumentNullException(nameof(currentProduct));

			// Photo stays null for a blank string; text that is not valid base64 makes
			// Convert.FromBase64String throw.
			if (!string.IsNullOrWhiteSpace(encodedPhoto))
				Photo = Convert.FromBase64String(encodedPhoto).ToBitmapImage();

			if (assemblyChart != null) {

				// Under ImpossibleToReceive every item is kept. Otherwise only items whose size
				// specification id equals the size's id are kept, so with a null size only items
				// without a specification match. Numbers start at 1 after sorting: sort weights 20
				// and 10 give the weight-10 item number 1.
				Items =
					assemblyChart.Items.Where(
							item => assemblyChart.ProductSizeAssemblyStrategy == ProductSizeAssemblyStrategy.ImpossibleToReceive ||
									item.ProductSizeSpecification?.Id == size?.Id)
								.OrderBy(item => item.SortWeight)
								.Select((item, index) => new ProductAssemblyChartItem(item, index + 1))
								.ToList();

				// A name of "Soup" with output comment "1 bowl" gives "Soup (1 bowl)".
				ProductNameWithOutputComment = string.IsNullOrWhiteSpace(assemblyChart.OutputComment)
					? currentProduct.GetLocalizedName()
					: $"{currentProduct.GetLocalizedName()} ({assemblyChart.OutputComment})";
				var measuringUnit = currentProduct.MeasuringUnit;


				// Piece units take the assembled amount as is, and a calculated unit weight sums
				// the items' net output weights. Otherwise unit weight 0.25 and amount 4 give 1.0.
				if (measuringUnit.Kind == MeasuringUnitKind.Piece) {
					OutputWeight = assemblyChart.AssembledAmount;
				} else if (currentProduct.IsCalculatedUnitWeight) {
					OutputWeight = Items.Sum(item => item.OutNetWeight);
				} else {
					OutputWeight = currentProduct.UnitWeight * assemblyChart.AssembledAmount;
				}

				SummaryText = string.Format(ProductAssemblyChartLocalResources.WeightOfFinishedDishTemplate,
					assemblyChart.AssembledAmount,
					measuringUnit.Name,
					OutputWeight);

				// The output comment, when present, goes on its own line after the weight line.
				if (!string.IsNullOrWhiteSpace(assemblyChart.OutputComment)) {
					SummaryText += Environment.NewLine;
					SummaryText += string.Format(ProductAssemblyChartLocalResources.ProductOutputTemplate,
						assemblyChart.OutputComment);
				}
			} else {
				ProductNameWithOutputComment = currentProduct.GetLocalizedName();
				OutputWeight = currentProduct.UnitWeight;
			}

			AssemblyChartIsNull = assemblyChart == null;
			ProductKitchenName = string.IsNullOrWhiteSpace(currentProduct.KitchenName)
				? null
				: currentProduct.KitchenName;
			ProductTextData = GetProductTextData(currentProduct, assemblyChart).ToList();
		}

		public bool AssemblyChartIsNull { get; }

		public BitmapImage Photo { get; }

		public IReadOnlyCollection<ProductAssemblyChartItem> Items { get; }

		public string ProductNameWithOutputComment { get; }

		public string ProductKitchenName { get; }

		public IReadOnlyCollection<PresentationRun> ProductTextData { get; }

		public decimal OutputWeight { get; }

		public string SummaryText { get; }

		/// <summary>
		/// Each section producer yields either nothing or exactly a title and a body, which
		/// section[0] and section[1] rely on. Non-empty sections come out in a fixed order as a
		/// title run tagged true, a line break and the body. A blank line goes before every section
		/// but the first.
		/// </summary>
		private static IEnumerable<PresentationRun> GetProductTextData(IProduct product, AssemblyChart assemblyChart) {
			var sections = new List<List<string>> {
				GetExpirationPeriodText(product).ToList(),
				GetCookingTimeText(product).ToList(),
				GetOrganolepticText(assemblyChart).ToList(),
				GetTechnologyDescriptionText(assemblyChart).ToList(),
				GetAppearanceText(assemblyChart).ToList()
			};
			var needsNewlineBeforeSection = false;
			foreach (var section in sections.Where(section => section.Count > 0)) {
				if (needsNewlineBeforeSection) 
					yield return new PresentationRun($"{Environment.NewLine}{Environment.NewLine}");

				yield return new PresentationRun(section[0]) { Tag = true };
				yield return new PresentationRun(Environment.NewLine);
				yield return new PresentationRun(section[1]);
				needsNewlineBeforeSection = true;
			}
		}

		private static IEnumerable<string> GetExpirationPeriodText(IProduct product) {
			var expirationPeriod = product.ExpirationTime;
			// A zero expiration period adds no section. Hours are the truncated total and minutes
			// the remainder: 1 day 2 h 30 min gives 26 and 30.
			if (expirationPeriod == TimeSpan.Zero) yield break;

			yield return ProductAssemblyChartLocalResources.ExpirationPeriodSectionTitle;
			yield return string.Format(ProductAssemblyChartLocalResources.ExpirationPeriodTemplate,
				(int)expirationPeriod.TotalHours,
				expirationPeriod.Minutes);
		}

		private static IEnumerable<string> GetCookingTimeText(IProduct product) {
			// The product's own cooking time wins over its cooking place type's; with neither
			// there is no section.
			var cookingTime = product.CookingTime ?? product.CookingPlaceType?.CookingTime;
			if (cookingTime == null) yield break;

			yield return ProductAssemblyChartLocalResources.CookingTimeSectionTitle;
			// Equal normal and peak times give one value; otherwise peak is listed before normal.
			if (cookingTime.Normal == cookingTime.Peak)
				yield return ConvertToCookingTimeString(cookingTime.Normal);
			else {
				yield return $"{ProductAssemblyChartLocalResources.PeakCookingTimeStandartName} " +
							 $"{ConvertToCookingTimeString(cookingTime.Peak)} " +
							 $"{ProductAssemblyChartLocalResources.NormalCookingTimeStandartName} " +
							 $"{ConvertToCookingTimeString(cookingTime.Normal)}";
			}
		}

		/// <summary>
		/// Gives the truncated total minutes plus the seconds part: 90 seconds gives 1 and 30.
		/// </summary>
		private static string ConvertToCookingTimeString(TimeSpan cookingTime) =>
			string.Format(ProductAssemblyChartLocalResources.CookingTimeTemplate,
				(int)cookingTime.TotalMinutes,
				cookingTime.Seconds);

		private static IEnumerable<string> GetOrganolepticText(AssemblyChart assemblyChart) {
			// A null chart or blank text skips the section; the technology and appearance sections
			// below follow the same rule.
			if (assemblyChart == null || string.IsNullOrWhiteSpace(assemblyChart.Organoleptic)) yield break;

			yield return ProductAssemblyChartLocalResources.OrganolepticSectionTitle;
			yield return assemblyChart.Organoleptic;
		}

		private static IEnumerable<string> GetTechnologyDescriptionText(AssemblyChart assemblyChart) {
			if (assemblyChart == null || string.IsNullOrWhiteSpace(assemblyChart.TechnologyDescription)) yield break;

			yield return ProductAssemblyChartLocalResources.TechnologyDescriptionSectionTitle;
			yield return assemblyChart.TechnologyDescription;
		}

		private static IEnumerable<string> GetAppearanceText(AssemblyChart assemblyChart) {
			if (assemblyChart == null || string.IsNullOrWhiteSpace(assemblyChart.Appearance)) yield break;

			yield return ProductAssemblyChartLocalResources.AppearanceSectionTitle;
			yield return assemblyChart.Appearance;
		}

		/// <summary>
		/// Отображаемая на данный момент страница
		/// </summary>
		public ProductAssemblyChartPage CurrentPage {
			get => (ProductAssemblyChartPage)GetValue(CurrentPageProperty);
			set => SetValue(CurrentPageProperty, value);
		}

		/// <summary>
		/// A new model starts on the assembly chart page.
		/// </summary>
		public static readonly DependencyProperty CurrentPageProperty =
			Register((ProductAssemblyChartModel o) => o.CurrentPage, ProductAssemblyChartPage.AssemblyChartPage);
	}
}
