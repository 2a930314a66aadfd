<?xml version="1.0" encoding="UTF-8"?>
<tileset name="tiles" tilewidth="32" tileheight="32" tilecount="256" columns="16">
 <tile id="0" comment="GRASS">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="1"/>
   <property name="hp" value="99"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="5"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="5aa02c"/>
   <property name="colVar2" value="7cc242"/>
   <property name="colVar3" value="8b5a2b"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="1" comment="HARD_STONE">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="3"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="7a7a80"/>
   <property name="colVar2" value="93939a"/>
   <property name="colVar3" value="5c5c62"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="2" comment="STONE_BRICK">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="3"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="8c8c8c"/>
   <property name="colVar2" value="a6a6a6"/>
   <property name="colVar3" value="6e6e6e"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="3" comment="EARTH">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="99"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="5"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="8b5a2b"/>
   <property name="colVar2" value="a0703c"/>
   <property name="colVar3" value="6b4420"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="4" comment="GRASS_PILLOWED">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="1"/>
   <property name="hp" value="99"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="5"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="5aa02c"/>
   <property name="colVar2" value="7cc242"/>
   <property name="colVar3" value="8b5a2b"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="5" comment="GRASS_PILLOWED_FLIPH">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="1"/>
   <property name="hp" value="99"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="5"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="5aa02c"/>
   <property name="colVar2" value="7cc242"/>
   <property name="colVar3" value="8b5a2b"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="6" comment="PLANT">
  <properties>
   <property name="allowBottomTopping" value="1"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="3f8f2f"/>
   <property name="colVar2" value="6fbf4f"/>
   <property name="colVar3" value="2f6f1f"/>
   <property name="trans" value="1"/>
  </properties>
 </tile>
 <tile id="7" comment="ICE">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="2"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="2"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="bfe8ff"/>
   <property name="colVar2" value="e0f6ff"/>
   <property name="colVar3" value="9fd0f0"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="8" comment="VINE">
  <properties>
   <property name="allowBottomTopping" value="1"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="4"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="2f7f2f"/>
   <property name="colVar2" value="4f9f3f"/>
   <property name="colVar3" value="1f5f1f"/>
   <property name="trans" value="1"/>
  </properties>
 </tile>
 <tile id="9" comment="CLOUD">
  <properties>
   <property name="allowBottomTopping" value="1"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="7"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="ffffff"/>
   <property name="colVar2" value="f0f0ff"/>
   <property name="colVar3" value="e0e0f0"/>
   <property name="trans" value="2"/>
  </properties>
 </tile>
 <tile id="10" comment="LAVA">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="99"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="8"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="ff5a00"/>
   <property name="colVar2" value="ffa000"/>
   <property name="colVar3" value="c03000"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="11" comment="SAND">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="1"/>
   <property name="topping" value="0"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="e8d080"/>
   <property name="colVar2" value="f0e0a0"/>
   <property name="colVar3" value="c8b060"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="12" comment="SANDSTONE">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="99"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="5"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="d8b060"/>
   <property name="colVar2" value="e8c878"/>
   <property name="colVar3" value="b89040"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="13" comment="SNOW">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="1"/>
   <property name="hp" value="99"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="5"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="f0f8ff"/>
   <property name="colVar2" value="ffffff"/>
   <property name="colVar3" value="d0e0f0"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="14" comment="CONTAINER">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="2"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="a0703c"/>
   <property name="colVar2" value="c08850"/>
   <property name="colVar3" value="805028"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="15" comment="METAL">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="99"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="5"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="708090"/>
   <property name="colVar2" value="8898a8"/>
   <property name="colVar3" value="586878"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="16" comment="STONE">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="2"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="9a9a9a"/>
   <property name="colVar2" value="b4b4b4"/>
   <property name="colVar3" value="7a7a7a"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="17" comment="COBBLE">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="2"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="8a8478"/>
   <property name="colVar2" value="a49e90"/>
   <property name="colVar3" value="6a6458"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="18" comment="GRAVEL">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="9a9080"/>
   <property name="colVar2" value="b0a898"/>
   <property name="colVar3" value="7a7060"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="19" comment="LOG">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="2"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="9a6a3a"/>
   <property name="colVar2" value="b4844e"/>
   <property name="colVar3" value="7a4a22"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="20" comment="BARK">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="2"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="6a4a2a"/>
   <property name="colVar2" value="845e38"/>
   <property name="colVar3" value="4a321a"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="21" comment="BASALT">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="3"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="4a4a52"/>
   <property name="colVar2" value="62626a"/>
   <property name="colVar3" value="32323a"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="22" comment="GRANITE">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="3"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="b0a0a0"/>
   <property name="colVar2" value="c8b8b8"/>
   <property name="colVar3" value="907c7c"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="64" comment="SOIL">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="8b5a2b"/>
   <property name="colVar2" value="a0703c"/>
   <property name="colVar3" value="6b4420"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="65" comment="SOIL_HARD">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="2"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="6b4420"/>
   <property name="colVar2" value="8b5a2b"/>
   <property name="colVar3" value="4b3010"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="66" comment="WOOD">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="2"/>
   <property name="shade" value="1"/>
   <property name="topping" value="1"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="b4844e"/>
   <property name="colVar2" value="c89a60"/>
   <property name="colVar3" value="94683a"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="67" comment="TREE">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="2"/>
   <property name="shade" value="1"/>
   <property name="topping" value="0"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="7a4a22"/>
   <property name="colVar2" value="9a6a3a"/>
   <property name="colVar3" value="3f8f2f"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="68" comment="DIRT">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="1"/>
   <property name="topping" value="0"/>
   <property name="type" value="4"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="7a5030"/>
   <property name="colVar2" value="94683a"/>
   <property name="colVar3" value="5a3818"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="72" comment="WATER_TOP">
  <properties>
   <property name="allowBottomTopping" value="1"/>
   <property name="deco" value="0"/>
   <property name="hp" value="99"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="6"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="3f8fff"/>
   <property name="colVar2" value="6fafff"/>
   <property name="colVar3" value="2f6fdf"/>
   <property name="trans" value="2"/>
  </properties>
 </tile>
 <tile id="73" comment="WATER">
  <properties>
   <property name="allowBottomTopping" value="1"/>
   <property name="deco" value="0"/>
   <property name="hp" value="99"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="6"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="2f6fdf"/>
   <property name="colVar2" value="3f8fff"/>
   <property name="colVar3" value="1f4fbf"/>
   <property name="trans" value="2"/>
  </properties>
 </tile>
 <tile id="137" comment="TNT">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="d03020"/>
   <property name="colVar2" value="f06040"/>
   <property name="colVar3" value="b02010"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="138" comment="FUSE">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="c8a060"/>
   <property name="colVar2" value="e0c080"/>
   <property name="colVar3" value="a08040"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="139" comment="SHIP_PLATE">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="1"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="1"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="a0a8b0"/>
   <property name="colVar2" value="c0c8d0"/>
   <property name="colVar3" value="808890"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
 <tile id="140" comment="SHIP_HULL">
  <properties>
   <property name="allowBottomTopping" value="0"/>
   <property name="deco" value="0"/>
   <property name="hp" value="99"/>
   <property name="shade" value="0"/>
   <property name="topping" value="0"/>
   <property name="type" value="5"/>
   <property name="variations" value="1"/>
   <property name="colVar1" value="707880"/>
   <property name="colVar2" value="8890a0"/>
   <property name="colVar3" value="586068"/>
   <property name="trans" value="0"/>
  </properties>
 </tile>
</tileset>
