/*
 * Stacks one plugin view per drill metric in fixed-height rows and forwards each view's
 * stat-recorded callback through MetricRecorded. ViewHt gives the total height, so a card or popup
 * can size the list.
 */
using System;
using System.Collections.Generic;

using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

using Xamarin.Forms;

using FFImageLoading.Forms;
using MR.Gestures;

namespace jalraDex
{
    public class MetricList : DXGridLayout
    {
        public double ViewHt { private set; get; }

        public Action MetricRecorded { set; get; }

        private readonly List<PluginView> metricViews;

        public MetricList(Activity activity, Group group, Player player)
        {
            BackgroundColor = DXStyle.Dark2;
            RowSpacing = 1;

            AddStarColumn();

            List<Metric> metrics = activity.Drill.Metrics;

            double metricViewHt = PluginView.ViewHt;
            int metricsCount = metrics.Count;
            for (int i = 0; i < metricsCount; i++)
            {
                AddFixedRow(metricViewHt);
            }

            metricViews = new List<PluginView>(metricsCount);

            for ( int i = 0; i < metricsCount; i++ )
            {
                Metric metric = metrics[i];
                // The view type comes from the metric's PluginView resource name and is
                // initialised with the activity, group, player and metric.
                PluginView metricView = DXResource.CreateInstance(metric.PluginView) as PluginView;
                metricView.Init(activity, group, player, metric);
                metricView.StatRecorded = OnMetricRecorded;

                metricViews.Add(metricView);
                Add(metricView, 0, i);
            }

            // Example: 3 metrics of height 50 with row spacing 1 give 150 + 2 = 152.
            ViewHt = metricViewHt * metricsCount + RowSpacing * (metricsCount - 1);
        }

        private void OnMetricRecorded()
        {
            MetricRecorded?.Invoke();
        }
    }
}
