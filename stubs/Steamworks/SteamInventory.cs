// Stand-in for Steamworks.SteamInventory of the Steam client library's C# binding: the user's
// items bought in the store. The user owns no items and nothing can be bought: StartPurchase
// answers k_EResultFail (nothing paid) and GenerateItems is refused. Queries answer about that
// empty inventory through result handles that become ready, with SteamInventoryResultReady_t,
// at the next SteamAPI.RunCallbacks. Only a test's own call to StandInGrantItemForTest adds an item.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamInventory
    {
        /// <summary>
        /// The items the user owns.
        /// </summary>
        private static readonly List<SteamItemDetails_t> owned = new List<SteamItemDetails_t>();

        /// <summary>
        /// A query result: its items, and whether its SteamInventoryResultReady_t went out.
        /// </summary>
        private class Result
        {
            public SteamItemDetails_t[] Items;
            public bool Ready;
        }

        private static readonly Dictionary<int, Result> results = new Dictionary<int, Result>();

        private static int lastResult = 0;

        private static ulong lastInstance = 0;

        /// <summary>
        /// TEST ONLY: puts one item of definition itemDef into the user's inventory, as if bought.
        /// Nothing in the program calls it; only a test's own code may.
        /// </summary>
        public static void StandInGrantItemForTest(SteamItemDef_t itemDef)
        {
            lock (owned)
            {
                lastInstance++;
                SteamItemDetails_t item = new SteamItemDetails_t();
                item.m_itemId = new SteamItemInstanceID_t(lastInstance);
                item.m_iDefinition = itemDef;
                item.m_unQuantity = 1;
                owned.Add(item);
            }
        }

        /// <summary>
        /// A result handle listing every owned item.
        /// </summary>
        public static bool GetAllItems(out SteamInventoryResult_t pResultHandle)
        {
            lock (owned)
            {
                pResultHandle = newResult(owned.ToArray());
            }
            return true;
        }

        /// <summary>
        /// A result handle listing the owned items among the first unCountInstanceIDs ids.
        /// </summary>
        public static bool GetItemsByID(out SteamInventoryResult_t pResultHandle, SteamItemInstanceID_t[] pInstanceIDs, uint unCountInstanceIDs)
        {
            List<SteamItemDetails_t> found = new List<SteamItemDetails_t>();
            lock (owned)
            {
                for (int i = 0; i < unCountInstanceIDs; i++)
                {
                    int index = findOwned(pInstanceIDs[i]);
                    if (index >= 0)
                    {
                        found.Add(owned[index]);
                    }
                }
                pResultHandle = newResult(found.ToArray());
            }
            return true;
        }

        /// <summary>
        /// Removes unQuantity of the owned item itemConsume; the result handle lists the item as
        /// it is left. An item the user does not own cannot be consumed: false and Invalid.
        /// </summary>
        public static bool ConsumeItem(out SteamInventoryResult_t pResultHandle, SteamItemInstanceID_t itemConsume, uint unQuantity)
        {
            lock (owned)
            {
                int index = findOwned(itemConsume);
                if (index < 0)
                {
                    pResultHandle = SteamInventoryResult_t.Invalid;
                    return false;
                }
                SteamItemDetails_t item = owned[index];
                item.m_unQuantity = (ushort)(unQuantity >= item.m_unQuantity ? 0 : item.m_unQuantity - unQuantity);
                if (item.m_unQuantity == 0)
                {
                    owned.RemoveAt(index);
                }
                else
                {
                    owned[index] = item;
                }
                pResultHandle = newResult(new SteamItemDetails_t[] { item });
            }
            return true;
        }

        /// <summary>
        /// Items are only had by buying them: generating is refused.
        /// </summary>
        public static bool GenerateItems(out SteamInventoryResult_t pResultHandle, SteamItemDef_t[] pArrayItemDefs, uint[] punArrayQuantity, uint unArrayLength)
        {
            pResultHandle = SteamInventoryResult_t.Invalid;
            return false;
        }

        /// <summary>
        /// No item definitions are loaded: false and size 0.
        /// </summary>
        public static bool GetItemDefinitionIDs(SteamItemDef_t[] pItemDefIDs, out uint punItemDefIDsArraySize)
        {
            punItemDefIDsArraySize = 0;
            return false;
        }

        /// <summary>
        /// Nothing is paid: the store overlay opens and closes (GameOverlayActivated_t 1, then 0),
        /// SteamInventoryStartPurchaseResult_t with k_EResultFail goes to the callbacks and to a
        /// CallResult set to the returned call. No item is added.
        /// </summary>
        public static SteamAPICall_t StartPurchase(SteamItemDef_t[] pArrayItemDefs, uint[] punArrayQuantity, uint unArrayLength)
        {
            Callback<GameOverlayActivated_t>.Post(new GameOverlayActivated_t { m_bActive = 1 });
            Callback<GameOverlayActivated_t>.Post(new GameOverlayActivated_t { m_bActive = 0 });
            SteamAPICall_t call = CallbackDispatcher.NewCall();
            SteamInventoryStartPurchaseResult_t result = new SteamInventoryStartPurchaseResult_t();
            result.m_result = EResult.k_EResultFail;
            Callback<SteamInventoryStartPurchaseResult_t>.Post(result);
            CallResult<SteamInventoryStartPurchaseResult_t>.Post(call, result);
            return call;
        }

        /// <summary>
        /// Copies the items of a ready result. With pOutItemsArray null it only sets
        /// punOutItemsArraySize to the item count; otherwise it fills up to punOutItemsArraySize
        /// items and sets it to the number filled. False for an unknown or not yet ready handle.
        /// </summary>
        public static bool GetResultItems(SteamInventoryResult_t resultHandle, SteamItemDetails_t[] pOutItemsArray, ref uint punOutItemsArraySize)
        {
            lock (owned)
            {
                Result result;
                if (!results.TryGetValue(resultHandle.m_SteamInventoryResult, out result) || !result.Ready)
                {
                    return false;
                }
                if (pOutItemsArray == null)
                {
                    punOutItemsArraySize = (uint)result.Items.Length;
                    return true;
                }
                uint count = System.Math.Min(punOutItemsArraySize, (uint)System.Math.Min(result.Items.Length, pOutItemsArray.Length));
                for (int i = 0; i < count; i++)
                {
                    pOutItemsArray[i] = result.Items[i];
                }
                punOutItemsArraySize = count;
                return true;
            }
        }

        public static void DestroyResult(SteamInventoryResult_t resultHandle)
        {
            lock (owned)
            {
                results.Remove(resultHandle.m_SteamInventoryResult);
            }
        }

        private static int findOwned(SteamItemInstanceID_t id)
        {
            return owned.FindIndex(item => item.m_itemId.m_SteamItemInstanceID == id.m_SteamItemInstanceID);
        }

        /// <summary>
        /// Makes a result handle holding items and queues its SteamInventoryResultReady_t
        /// (k_EResultOK); the handle is ready from that delivery on. Call with owned locked.
        /// </summary>
        private static SteamInventoryResult_t newResult(SteamItemDetails_t[] items)
        {
            lastResult++;
            SteamInventoryResult_t handle = new SteamInventoryResult_t(lastResult);
            Result result = new Result();
            result.Items = items;
            results[lastResult] = result;
            CallbackDispatcher.Post(() =>
            {
                lock (owned)
                {
                    result.Ready = true;
                }
                SteamInventoryResultReady_t ready = new SteamInventoryResultReady_t();
                ready.m_handle = handle;
                ready.m_result = EResult.k_EResultOK;
                Callback<SteamInventoryResultReady_t>.Deliver(ready);
            });
            return handle;
        }
    }
}
