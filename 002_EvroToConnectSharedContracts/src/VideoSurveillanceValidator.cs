/*
 * Checks each site's camera-to-recorder wiring and returns German error messages instead of
 * throwing; an empty list means no problem was found. For each camera it resolves the referenced
 * recorder within the same site, then checks the recording channel. For cameras powered from the
 * recorder's PoE it also checks the port number against the recorder's documented port count.
 * After the per-camera pass it groups cameras to report any channel or PoE port used by more than
 * one camera on the same recorder.
 */
namespace EvroTo.Connect.Shared.Contracts;

public static class VideoSurveillanceValidator
{
    public static IReadOnlyList<string> Validate(CustomerInfrastructureItem? infrastructure)
    {
        var errors = new List<string>();
        // A null infrastructure or null site list gives an empty list, the same result as fully
        // valid data.
        if (infrastructure?.Sites == null)
            return errors;

        foreach (var site in infrastructure.Sites)
        {
            // Replaces null collections on the passed-in site with empty lists, so validation
            // changes its input. The later lookups and LINQ groupings rely on both lists being
            // non-null.
            site.VideoRecorders ??= [];
            site.Cameras ??= [];

            foreach (var camera in site.Cameras)
            {
                var recorder = camera.RecorderId.HasValue
                    ? site.VideoRecorders.FirstOrDefault(x => x.Id == camera.RecorderId.Value)
                    : null;

                // A recorder id that matches no recorder in this site ends all further checks for
                // this camera, so it gets only this one message. It can still appear in the
                // duplicate checks below, which group by the raw RecorderId.
                if (camera.RecorderId.HasValue && recorder == null)
                {
                    errors.Add(site.DisplayName + ": Kamera '" + camera.DisplayName + "' verweist auf einen nicht mehr vorhandenen Recorder.");
                    continue;
                }

                // Channels are 1-based. A recorder with ChannelCount 0 or less is treated as
                // having one channel, so channel 1 passes even though the message would quote the
                // stored count. With ChannelCount 8, channel 9 is reported.
                if (camera.RecorderChannelNumber.HasValue)
                {
                    if (recorder == null)
                        errors.Add(site.DisplayName + ": Kamera '" + camera.DisplayName + "' hat einen Recorder-Kanal, aber keinen Recorder.");
                    else if (camera.RecorderChannelNumber.Value < 1 || camera.RecorderChannelNumber.Value > Math.Max(1, recorder.ChannelCount))
                        errors.Add($"{site.DisplayName}: Kamera '{camera.DisplayName}' verwendet Kanal {camera.RecorderChannelNumber}, " +
                                   $"Recorder '{recorder.DisplayName}' hat aber nur {recorder.ChannelCount} Kanäle.");
                }

                // Only cameras flagged for recorder PoE go through the port checks. In the else-if
                // chain below, only the first failing condition is reported.
                if (!camera.IsConnectedToRecorderPoe)
                    continue;

                if (recorder == null)
                    errors.Add(site.DisplayName + ": Kamera '" + camera.DisplayName + "' ist auf NVR-PoE gestellt, aber keinem Recorder zugeordnet.");
                else if (!camera.RecorderPoePortNumber.HasValue)
                    errors.Add(site.DisplayName + ": Kamera '" + camera.DisplayName + "' benötigt einen PoE-Port am Recorder.");
                else if (recorder.IntegratedPoePortCount <= 0)
                    errors.Add(site.DisplayName + ": Recorder '" + recorder.DisplayName + "' hat keine integrierten PoE-Ports dokumentiert.");
                else if (camera.RecorderPoePortNumber.Value < 1 || camera.RecorderPoePortNumber.Value > recorder.IntegratedPoePortCount)
                    errors.Add($"{site.DisplayName}: Kamera '{camera.DisplayName}' verwendet PoE-Port {camera.RecorderPoePortNumber}, " +
                               $"Recorder '{recorder.DisplayName}' hat aber nur {recorder.IntegratedPoePortCount} PoE-Ports.");
            }

            // Only cameras with both a recorder id and a channel are counted; a channel without a
            // recorder was already reported above. The key pairs recorder id with channel number,
            // so channel 3 on two different recorders is not a clash.
            var duplicateChannels = site.Cameras
                .Where(x => x.RecorderId.HasValue && x.RecorderChannelNumber.HasValue)
                .GroupBy(x => (RecorderId: x.RecorderId!.Value, Number: x.RecorderChannelNumber!.Value))
                .Where(x => x.Count() > 1);

            foreach (var group in duplicateChannels)
            {
                // The recorder can be missing (the dangling-reference case above), so the message
                // falls back to the name "NVR".
                var recorder = site.VideoRecorders.FirstOrDefault(x => x.Id == group.Key.RecorderId);
                errors.Add($"{site.DisplayName}: Recorder '{recorder?.DisplayName ?? "NVR"}', Kanal {group.Key.Number} ist mehrfach belegt: " +
                           string.Join(", ", group.Select(x => x.DisplayName)));
            }

            // Only cameras still flagged for recorder PoE take part. A leftover port number on a
            // camera that no longer uses PoE therefore never counts as a duplicate.
            var duplicatePorts = site.Cameras
                .Where(x => x.IsConnectedToRecorderPoe && x.RecorderId.HasValue && x.RecorderPoePortNumber.HasValue)
                .GroupBy(x => (RecorderId: x.RecorderId!.Value, Number: x.RecorderPoePortNumber!.Value))
                .Where(x => x.Count() > 1);

            foreach (var group in duplicatePorts)
            {
                var recorder = site.VideoRecorders.FirstOrDefault(x => x.Id == group.Key.RecorderId);
                errors.Add($"{site.DisplayName}: Recorder '{recorder?.DisplayName ?? "NVR"}', PoE-Port {group.Key.Number} ist mehrfach belegt: " +
                           string.Join(", ", group.Select(x => x.DisplayName)));
            }
        }

        return errors;
    }
}
