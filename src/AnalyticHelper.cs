/*
 * Reports a failed level: one event with the wrong-answer and hint-ad counts, one listing the
 * unmatched answers, and, when exactly one answer was left, a stored counter that fires a one-time
 * event once it reaches two.
 */
using System.Text;
using UnityEngine;

public class AnalyticHelper {

    public static void LogFail(int wrongCount, int watchHintAdCount, int chapter, int level, int id, PictureAnswer[] answers)
    {
        string label = string.Format("{0}@{1}", wrongCount, watchHintAdCount.ToString());
        // Ten levels per chapter: chapter 2, level 3 gives 13, which is shown as L013.
        var id_lvl = (chapter - 1) * 10 + level;
        PlatformUtils.ReportRealTimeEvent("level_fail", string.Format("L{0:000}_{1:000}", id_lvl, id), label);
        int diff_left_count = 0;
        var sb = new StringBuilder();
        for (int i = 0; i < answers.Length; i++) {
            var answer = answers[i];
            if (!answer.Matched) {
                if (sb.Length > 0) {
                    sb.Append("_");
                }
                // Unmatched answers 2 and 5 give "2_5".
                sb.Append(i + 1);
                diff_left_count++;
            }
        }
        PlatformUtils.ReportRealTimeEvent("diff_left", string.Format("L{0:000}_{1:000}", id_lvl, id), sb.ToString());
        if (diff_left_count == 1) {
            var count = CPlayerPrefs.Get1DiffLeftCount();
            // Counting stops at two, the threshold checked below.
            if (count < 2) {
                CPlayerPrefs.Record1DiffLeftCount();
            }
            if (!CPlayerPrefs.IsRecordLog("diff_left1_2")
                && CPlayerPrefs.Get1DiffLeftCount() >= 2) {
                FirebaseAnalyticsUtil.SendEvent("diff_left1_2", null);
                CPlayerPrefs.SetRecordLog("diff_left1_2");
            }
        }
    }
}
