using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview1's task converter (internal, reached through its type): a PLU upload reaches the
    /// plug-in with a nutrition value only for an item that has one of its four values set.
    /// </summary>
    public class V10Preview1AgentTasksExtensionsTests
    {
        [Fact]
        public void SendPluItemGetsNutritionValueOnlyWhenOneIsSet()
        {
            var convert = typeof(SendPluTask).Assembly.GetType("IxteMex.Api.V10Preview1.Extensions.AgentTasksExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == "ConvertToApi" && m.GetParameters()[0].ParameterType == typeof(SendPluTask));
            var task = new SendPluTask(true, Guid.NewGuid(), Guid.NewGuid(), true, false)
            {
                Items = new List<SendPluItem>
                {
                    new SendPluItem(null, 1, 2, 3, "Bread", 150, 0, 5, null, null, new SendPluItemNutritionValue(120m, null, null, null)),
                    new SendPluItem(null, 1, 4, 5, "Salt", 30, 0, 5, null, null, new SendPluItemNutritionValue(null, null, null, null)),
                }
            };

            var apiTask = convert.Invoke(null, new object[] { task });

            var items = ((IEnumerable)apiTask.GetType().GetProperty("Items").GetValue(apiTask)).Cast<object>().ToList();
            Assert.Equal(2, items.Count);
            var nutrition = items[0].GetType().GetProperty("NutritionValue");
            Assert.NotNull(nutrition.GetValue(items[0]));
            Assert.Null(nutrition.GetValue(items[1]));
            Assert.Equal(Guid.Empty, items[0].GetType().GetProperty("PluItemId").GetValue(items[0]));
            Assert.True((bool)apiTask.GetType().GetProperty("ResetBuffer").GetValue(apiTask));
        }
    }
}
