/*
 * Provides a case-insensitive insert-or-replace for a list of order id strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Get.Plugin.VoiceOrdersNumber
{
    public static class ListExtensions
    {
        public static void AddOrUpdate(this List<String> ordersList, String orderId)
        {
            var oldElement = ordersList.FirstOrDefault(id => id.Equals(orderId, StringComparison.InvariantCultureIgnoreCase));
            if (oldElement == null)
            {
                ordersList.Add(orderId);
                return;
            }

            // A match that differs only in letter case counts as existing, and replacing it stores
            // the new casing at the same index. For example, "ab" replaces "AB".
            var index = ordersList.FindIndex(id => id.Equals(orderId, StringComparison.InvariantCultureIgnoreCase));
            ordersList[index] = orderId;
        }

    }
}
