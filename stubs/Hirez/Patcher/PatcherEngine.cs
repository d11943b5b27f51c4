using System;
using System.Collections.Generic;
using Hirez.Patcher.Data;

namespace Hirez.Patcher
{
    public class PatcherEngine
    {
        /// <summary>
        /// Product ID: (display name, also the shortcut's name; folder under the install root;
        /// game executable). Product 14 is a DLC of product 13.
        /// </summary>
        public static Dictionary<int, Tuple<string, string, string>> WellKnownProducts = new Dictionary<int, Tuple<string, string, string>>()
        {
            { 10, Tuple.Create("Carol Live", "Carol", "Carol.exe") },
            { 13, Tuple.Create("Alice Quest", "Alice", "Alice.exe") },
            { 14, Tuple.Create("Bob Expansion", "Bob", "Bob.exe") },
        };

        /// <summary>
        /// Takes the old state's product of the state's ID into the state.
        /// </summary>
        public static void ConvertFromOldState(SingleProductState state, PatcherState oldState)
        {
            Product oldProduct;
            if (!oldState.IsNew && oldState.ProductDictionary.TryGetValue(state.ProductId, out oldProduct))
            {
                state.TheProduct = oldProduct;
            }
        }
    }
}
