using System;

// One start layout of the board (Machine.m_variable_layout_data_sets).
[Serializable]
public class ItemCollectableSaveDataCollection
{
    public ItemCollectableSaveData[] CollectableSaveData;
}
