/*
 * Holds one container per data table behind a single static Instance and fills them all from one
 * binary blob. loadAll reads a sequence of blocks, each opening with three ints: a table key, the
 * block's byte length and its row count. A key equal to one of the fixed constants passes the
 * stream and the count to that table's container. Key 0, or any unknown key, skips the block by
 * its length. The loop runs until the stream has no bytes left, then closes it.
 */
using System.IO;
using Data.Containers;
using UnityEngine;

namespace Data.Containers
{
	public class GameDataManager
	{	
		//0--
		public readonly static GameDataManager Instance = new GameDataManager();
		//1-
		public t_languageContainer t_languageContainer = new t_languageContainer();//language
		//2-
		public t_cleanerContainer t_cleanerContainer = new t_cleanerContainer();//cleaner
		//3-
		public t_speedContainer t_speedContainer = new t_speedContainer();//speed
		//4-
		public t_garbageContainer t_garbageContainer = new t_garbageContainer();//garbage
		//5-
		public t_buildingBufferContainer t_buildingBufferContainer = new t_buildingBufferContainer();//buildingBuffer
		//6-
		public t_buildingContainer t_buildingContainer = new t_buildingContainer();//building
		//7-
		public t_cityContainer t_cityContainer = new t_cityContainer();//city
		//8-
		public t_cityLevelContainer t_cityLevelContainer = new t_cityLevelContainer();//cityLevel
		//9-
		public t_adContainer t_adContainer = new t_adContainer();//ad
		//10-
		public t_earnLevelContainer t_earnLevelContainer = new t_earnLevelContainer();//earnLevel
		//11-
		public t_adBufferContainer t_adBufferContainer = new t_adBufferContainer();//adBuffer
		//12-
		public t_shopContainer t_shopContainer = new t_shopContainer();//shop
		//13-
		public t_slotsContainer t_slotsContainer = new t_slotsContainer();//slots
		//14-
		public t_levelupContainer t_levelupContainer = new t_levelupContainer();//levelup
		//15-
		public t_roleLevelContainer t_roleLevelContainer = new t_roleLevelContainer();//roleLevel
		//16-
		public t_idleContainer t_idleContainer = new t_idleContainer();//idle
		//17-
		public t_carContainer t_carContainer = new t_carContainer();//car

		/// <summary>
		/// The private constructor leaves Instance as the only object.
		/// </summary>
		private GameDataManager()
		{
		}

		public void loadAll(byte[] data)
		{
			// A null data array makes MemoryStream throw before anything is read.
			DataInputStream dis = new DataInputStream(new MemoryStream(data));
			while( dis.Available() > 0 ) 
			{
				bool isLoad = false;
				// All three header ints are read before the key is checked, so len counts only the
				// bytes after the header.
				int strHashCode = dis.ReadInt();
				int len = dis.ReadInt();
				int count = dis.ReadInt();
				// Zero marks a block to ignore; its len bytes are skipped without reading rows.
				if (strHashCode == 0)
				{
					dis.Skip(len);
					continue;
				}	
				// For a matched key len is never used, so the container must read exactly the
				// block's bytes. If it reads more or fewer, the next header is taken from the
				// wrong offset.
				if(strHashCode==670122293)//language
				{
					this.t_languageContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==2138643952)//cleaner
				{
					this.t_cleanerContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==111436366)//speed
				{
					this.t_speedContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==1959649713)//garbage
				{
					this.t_garbageContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==240276262)//buildingBuffer
				{
					this.t_buildingBufferContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==169528489)//building
				{
					this.t_buildingContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==1315128441)//city
				{
					this.t_cityContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==345099019)//cityLevel
				{
					this.t_cityLevelContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==1902935773)//ad
				{
					this.t_adContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==536650092)//earnLevel
				{
					this.t_earnLevelContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==2053149087)//adBuffer
				{
					this.t_adBufferContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==1432076357)//shop
				{
					this.t_shopContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==1930333955)//slots
				{
					this.t_slotsContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==761893002)//levelup
				{
					this.t_levelupContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==673817656)//roleLevel
				{
					this.t_roleLevelContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==1593885121)//idle
				{
					this.t_idleContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				else if(strHashCode==923199601)//car
				{
					this.t_carContainer.loadDataFromBin(dis, count);
					isLoad = true;			
				}
				// Example: an unknown key with len 120 and count 3 skips those 120 bytes, and the
				// loop reads the next header right after them.
				if(!isLoad)
				{
					dis.Skip(len);
				}
			}
			dis.Close();
		}
	}
}
