/*
 * The build menu's repair row stands under the piece grid, where the tag list opens too. After the
 * piece buttons update or the tag list is toggled, the row is shown only while the tag list is
 * closed and the selected tool offers at least one piece, so it never lies over the tag list and
 * never stands under an empty grid.
 */
using UnityEngine;

namespace Auga
{
    public static class BuildMenu_Setup
    {
        public static void SyncRepairRow(BuildUi buildUi)
        {
            Transform row = buildUi.transform.Find("RepairRow");
            if (row == null)
            {
                return;
            }

            bool tagListOpen = buildUi.m_tagList != null && buildUi.m_tagList.activeSelf;
            bool show = !tagListOpen && buildUi.m_pieceButtons.Exists(b => b != null && b.gameObject.activeSelf);
            if (row.gameObject.activeSelf != show)
            {
                row.gameObject.SetActive(show);
            }
        }
    }
}
