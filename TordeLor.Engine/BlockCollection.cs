/*
 * Keeps a group's blocks in an ordinary collection and, as items are inserted, removed or cleared,
 * tracks which block is the start block and which are finish blocks. Two side indexes are fed by
 * the collection overrides: a single start reference and a list of finish blocks that is exposed
 * read-only.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace TordeLor.Engine
{
    public class BlockCollection : Collection<BaseBlock>
    {
        public readonly ReadOnlyCollection<FinishBlock> FinishBlocks;

        private List<FinishBlock> finishBlocks = new List<FinishBlock>();
        private StartBlock start;

        public BlockCollection()
        {
            // The read-only wrapper is a live view over finishBlocks, so later adds and removals
            // show through it without rebuilding.
            FinishBlocks = new ReadOnlyCollection<FinishBlock>(finishBlocks);
        }

        /// <summary>
        ///     The starting block. The first block executed by the engine.
        /// </summary>
        public StartBlock Start
        {
            get { return start; }
        }

        private void SetStart(StartBlock value)
        {
            start = value;
        }

        protected override void InsertItem(int index, BaseBlock item)
        {
            base.InsertItem(index, item);
            SetItem(item);
        }

        protected override void RemoveItem(int index)
        {
            // The block is read before base removal, since afterwards this index would hold a
            // different block or be out of range.
            BaseBlock block = this[index];
            ClearItem(block);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            SetStart(null);
            finishBlocks.Clear();
        }

        private void SetItem(BaseBlock block)
        {
            if (block is StartBlock)
            {
                // Inserting another start block overwrites this reference rather than keeping
                // both.
                SetStart((StartBlock)block);
            }
            else if (block is FinishBlock)
            {
                finishBlocks.Add((FinishBlock)block);
            }
        }

        private void ClearItem(BaseBlock block)
        {
            if (block is StartBlock)
            {
                SetStart(null);
            }
            else if (block is FinishBlock)
            {
                finishBlocks.Remove((FinishBlock)block);
            }
        }
    }
}
