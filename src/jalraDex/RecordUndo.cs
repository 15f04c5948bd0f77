/*
 * Keeps one app-wide stack of recorded stats for undo; the stack is created the first time
 * Instance is read. Push, Pop and Restore each broadcast stats through MessagingCenter so views
 * can update themselves. Pop also deletes the stat before removing it from the stack.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace jalraDex
{
    public class RecordUndo
    {
        #region Singleton

        private static RecordUndo instance;

        private RecordUndo()
        {
            undoStack = new List<Stat>();
        }

        public static RecordUndo Instance
        {
            get
            {
                if (instance == null)
                    instance = new RecordUndo();
                return instance;
            }
        }

        #endregion

        private readonly List<Stat> undoStack;

        public void Clear()
        {
            undoStack.Clear();
        }

        public void Push(Stat stat)
        {
            // Null stats are ignored, so nothing is pushed and no message is sent.
            if (stat != null)
            {
                undoStack.Add(stat);
                MessagingCenter.Send(this, "RecordUndoPush", stat);
            }
        }

        public async Task Pop()
        {
            int depth = undoStack.Count;

            if (depth > 0)
            {
                int lastIndex = depth - 1;
                Stat stat = undoStack[lastIndex];

                // The pop message goes out before the delete is awaited, and the stat stays on the
                // stack until the delete finishes.
                MessagingCenter.Send(this, "RecordUndoPop", stat);
                await stat.Delete(true);
                undoStack.RemoveAt(lastIndex);
            }
        }

        public List<Stat> Peek(int depth)
        {
            List<Stat> list = new List<Stat>(depth);
            int size = undoStack.Count;

            // Starting from the end of the list
            // add stats not exceeding the depth.
            for (int i = 0; i < depth; i++)
            {
                // Walks backwards from the newest stat. With 2 stats and a depth of 3, the indices
                // are 1, 0 and -1, so 2 stats come back, newest first.
                int index = size - 1 - i;

                if (index >= 0 && index < size)
                {
                    list.Add(undoStack[index]);
                }
            }

            return list;
        }

        public async Task Restore(Activity activity)
        {
            // Loads the activity's stats and broadcasts each one. Any exception stops the restore
            // without being reported.
            try
            {
                await activity.PopulateStats(true, true);

                foreach (Stat stat in activity.Stats)
                {                  
                    MessagingCenter.Send(this, "RecordRestore", stat);
                }
            }
            catch
            {
            }
        }
    }
}
