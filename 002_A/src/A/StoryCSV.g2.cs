using System.Collections.Generic;
using System.Linq;

namespace A
{
    public partial class _J_StoryCsvRepositories
    {
        /// <summary>
        /// The story pages of a key (stage id * 10 + position) in the order added, or null when
        /// that key has no story.
        /// </summary>
        public List<StoryCSV> GetData(int key)
        {
            OnTheFly();
            List<int> storyIds;
            if (!stageIdByChapterDic.TryGetValue(key, out storyIds))
            {
                return null;
            }
            return storyIds.Select(id => dataTable[id]).ToList();
        }
    }

    public partial class _J_StoryTitleUITextRepositories
    {
        /// <summary>
        /// The title row whose StartStoryId..EndStoryId range holds this story, or null.
        /// </summary>
        public StoryTitleCSV GetData(int storyId)
        {
            OnTheFly();
            return dataTable.Values.FirstOrDefault(title => title.StartStoryId <= storyId && storyId <= title.EndStoryId);
        }
    }
}
