/*
 * Orders location containers by ascending LocationIndex. For integers, CaseInsensitiveComparer
 * behaves as a plain numeric comparison.
 */
using System.Collections;
using System.Collections.Generic;

public class CheckpointDataContainerComparer : IComparer<CheckpointDataContainer>
{
    #region IComparer implementaion

    public int Compare(CheckpointDataContainer x, CheckpointDataContainer y)
    {
        return new CaseInsensitiveComparer().Compare(x.LocationIndex, y.LocationIndex);
    }

    #endregion
}
